/*
 * LINQ-style sequence helpers: wrapping, cloning, interleaving separators, key filtering,
 * Cartesian products, multiset equivalence, zipping several sequences, splitting at delimiters and
 * single-match lookup. Most helpers are lazy iterators that read their source only when
 * enumerated. AreEquivalent, Clone and the To/As conversion helpers read the input at once.
 * SplitBy buffers the whole input on its first enumeration. ToReadOnlySafely and SplitBy build on
 * Yield and ToReadOnly.
 */
using Common.Collections;
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Wraps one item, including null, in a one-element array.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item) => new[] { item };
        /// <summary>
        /// Copies eagerly. Each Clone result is cast back to T, so a clone of another type throws
        /// InvalidCastException, and a null item throws NullReferenceException.
        /// </summary>
        public static IEnumerable<T> Clone<T>(this IEnumerable<T> sequence)
        where T : ICloneable
        {
            var seq = new Collection<T>();
            foreach (var item in sequence)
            {
                seq.Add((T)item.Clone());
            }
            return seq;
        }
        /// <summary>
        /// Calls separatorFactory once for each gap, so every separator can be a new object.
        /// Example: [a, b, c] yields a, s1, b, s2, c, while an empty or one-element input yields no
        /// separator. Because this is an iterator, the null checks run on the first MoveNext, not
        /// at the call.
        /// </summary>
        public static IEnumerable<T> Join<T>(this IEnumerable<T> sequence, Func<T> separatorFactory)
        {
            Ensure.That(sequence, nameof(sequence)).IsNotNull();
            Ensure.That(separatorFactory, nameof(separatorFactory)).IsNotNull();
            var enumerator = sequence.GetEnumerator();
            var hasMoreElements = enumerator.MoveNext();
            while (hasMoreElements)
            {
                yield return enumerator.Current;
                // Looking ahead before the separator is yielded prevents a trailing separator
                // after the last element.
                hasMoreElements = enumerator.MoveNext();
                if (hasMoreElements)
                {
                    yield return separatorFactory();
                }
            }
        }
        /// <summary>
        /// Keeps source items whose key is in keys, in source order and with duplicates kept. keys
        /// is copied into a HashSet with default equality when enumeration starts.
        /// </summary>
        public static IEnumerable<TSource> IntersectBy<TSource, TKey>(this IEnumerable<TSource> source, IEnumerable<TKey> keys, Func<TSource, TKey> keySelector)
        {
            var set = new HashSet<TKey>(keys);
            foreach (var item in source)
            {
                if (set.Contains(keySelector(item)))
                {
                    yield return item;
                }
            }
        }
        /// <summary>
        /// Folds over the sequences, extending every partial combination with each item of the next
        /// sequence. Example: [[1,2],[3,4]] gives [1,3], [1,4], [2,3], [2,4]. No sequences gives
        /// one empty combination, and any empty sequence gives none. The result is lazy and is
        /// recomputed on each enumeration.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
        {
            // The seed is one empty combination rather than an empty sequence, so the first step
            // has something to extend.
            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
            return sequences.Aggregate(emptyProduct,
                (accumulator, sequence) =>
                    from accumulatorSequence in accumulator
                    from item in sequence
                    select accumulatorSequence.Concat(new[] { item }));
        }
        /// <summary>
        /// Uses the same fold, but each step picks one whole sequence from a group and appends all
        /// of its elements. Example: [[[1],[2,3]],[[4]]] gives [1,4] and [2,3,4].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<IEnumerable<T>>> sequenceGroups)
        {
            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
            return sequenceGroups.Aggregate(emptyProduct,
                (accumulator, sequenceGroup) =>
                    from accumulatorSequence in accumulator
                    from sequence in sequenceGroup
                    select accumulatorSequence.Concat(sequence));
        }
        /// <summary>
        /// If enumerating items throws, any partial read is discarded and the result is a one-item
        /// collection from getDefaultItemWhenError. If that also throws, the result is empty. No
        /// exception escapes.
        /// </summary>
        public static IReadOnlyCollection<T> ToReadOnlySafely<T>(this IEnumerable<T> items, Func<T> getDefaultItemWhenError)
        {
            try
            {
                return items.ToReadOnly();
            }
            catch
            {
                try
                {
                    return getDefaultItemWhenError().Yield().ToReadOnly();
                }
                catch
                {
                    return CollectionEx.Empty<T>();
                }
            }
        }
        public static StatisticalCollection<T> ToStatisticalCollection<T>(this IEnumerable<T> enumerable) => new StatisticalCollection<T>(enumerable);
        public static StatisticalCollection<T> ToStatisticalCollection<T>(this IEnumerable<T> enumerable, IEqualityComparer<T> comparer) => new StatisticalCollection<T>(enumerable, comparer);
        /// <summary>
        /// Always copies into a new List, so the wrapper does not reflect later changes to the
        /// source.
        /// </summary>
        public static IReadOnlyCollection<T> ToReadOnly<T>(this IEnumerable<T> enumerable) => enumerable.ToList().AsReadOnly();
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerable) => new ObservableCollection<T>(enumerable);
        public static Stack<T> ToStack<T>(this IEnumerable<T> enumerable) => new Stack<T>(enumerable);
        public static IOrderedEnumerable<T> Order<T>(this IEnumerable<T> enumerable) => enumerable.OrderBy(x => x);
        public static IOrderedEnumerable<T> Order<T>(this IEnumerable<T> enumerable, IComparer<T> comparer) => enumerable.OrderBy(x => x, comparer);
        /// <summary>
        /// When the source already implements IList&lt;T&gt;, no copy is made, so changes made
        /// through the result reach that list.
        /// </summary>
        public static ICollection<T> AsList<T>(this IEnumerable<T> enumerable) => enumerable as IList<T> ?? enumerable.ToList();
        public static string ConvertToString(this IEnumerable<char> chars) => new string(chars.ToArray());
        /// <summary>
        /// Folds each value's hash into initialHash by multiplying by 23 and XOR-ing, with
        /// unchecked so overflow wraps. Example: initialHash 17 and a value hashing to 5 gives
        /// (17*23)^5 = 391^5 = 386. The result depends on order, and a null value throws.
        /// </summary>
        public static int GetHashCode<T>(this IEnumerable<T> values, int initialHash) where T : class
            => values.Aggregate(
                initialHash,
                (currentHash, value) => unchecked((currentHash * 23) ^ value.GetHashCode()));
        /// <summary>
        /// Compares only neighbouring groups. Multiset equivalence is transitive, so adjacent
        /// checks prove that all groups match. Zero or one group returns true.
        /// </summary>
        public static bool AreEquivalent<T>(this IEnumerable<IReadOnlyCollection<T>> elementGroups)
        {
            var groups = elementGroups.ToList();

            for (var i = 0; i < groups.Count - 1; i++)
            {
                if (!groups[i].AreEquivalent(groups[i + 1]))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Multiset comparison: each left element increments a count and each right element
        /// decrements it, so order is ignored but duplicates matter. Example: [a,a,b] against
        /// [b,a,a] ends at {a:0, b:0} and returns true, while [a] against [a,a] ends at a:-1 and
        /// returns false. A null element throws, because Dictionary rejects null keys.
        /// </summary>
        public static bool AreEquivalent<T>(this IEnumerable<T> left, IEnumerable<T> right)
        {
            var values = new Dictionary<T, int>();

            foreach (var element in left)
            {
                if (values.ContainsKey(element))
                {
                    values[element]++;
                }
                else
                {
                    values.Add(element, 1);
                }
            }

            foreach (var element in right)
            {
                if (values.ContainsKey(element))
                {
                    values[element]--;
                }
                else
                {
                    // An element of right that never appeared in left fails at once.
                    return false;
                }
            }

            return values.Values.All(c => c == 0);
        }
        /// <summary>
        /// Stops at the shortest sequence. Because &amp;&amp; short-circuits, the later enumerators
        /// are not advanced once an earlier one is exhausted. All three enumerators are disposed
        /// when the iteration ends or the caller stops early.
        /// </summary>
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TThird, TResult>(this IEnumerable<TFirst> source,
            IEnumerable<TSecond> second,
            IEnumerable<TThird> third,
            Func<TFirst, TSecond, TThird, TResult> selector)
        {
            using (var iterator1 = source.GetEnumerator())
            {
                using (var iterator2 = second.GetEnumerator())
                {
                    using (var iterator3 = third.GetEnumerator())
                    {
                        while (iterator1.MoveNext() && iterator2.MoveNext() && iterator3.MoveNext())
                        {
                            yield return selector(iterator1.Current, iterator2.Current, iterator3.Current);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Transposes the sequences. Each step advances every enumerator and yields a list of their
        /// current values. Example: [[1,2,3],[4,5]] yields [1,4], [2,5].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Zip<T>(this IEnumerable<IEnumerable<T>> sequences)
        {
            using (var enumerators = new DisposableCollectionWrapper<IEnumerator<T>>(sequences.Select(s => s.GetEnumerator())))
            {
                var completed = enumerators.Items;
                // All stops at the first exhausted enumerator, and that ends the loop.
                while (completed.Select(it => it.MoveNext()).All(f => f))
                {
                    yield return completed.Select(t => t.Current).ToList();
                }
            }
        }
        /// <summary>
        /// Runs until the longest sequence ends. An exhausted sequence is padded by repeating its
        /// last element, and any row where getValue returns null for an element is dropped.
        /// Example: [[a,b,c],[x]] gives [a,x], [b,x], [c,x]. If any sequence is empty from the
        /// start, nothing is yielded.
        /// </summary>
        public static IEnumerable<IEnumerable<TWrapper>> Zip<TWrapper, TValue>(this IEnumerable<IEnumerable<TWrapper>> sequences, Func<TWrapper, TValue> getValue)
        where TWrapper : new()
        {
            using (var enumerators = new DisposableCollectionWrapper<IEnumerator<TWrapper>>(sequences.Select(s => s.GetEnumerator())))
            {
                var completed = enumerators.Items;
                // A new TWrapper that is compared by reference and marks "no element seen yet" for
                // each sequence.
                var lastElement = new TWrapper();
                var lastElements = Enumerable.Repeat(lastElement, completed.Count).ToList();
                // its[i] says whether enumerator i has a current element for this row.
                var its = completed.Select(it => it.MoveNext()).ToList();

                while (its.Any(f => f))
                {
                    var elements = new List<TWrapper>();
                    for (var i = 0; i < completed.Count; i++)
                    {
                        if (its[i])
                        {
                            elements.Add(completed[i].Current);
                            lastElements[i] = completed[i].Current;
                        }
                        else
                        {
                            // A sequence still holding the marker was empty from the start, so it
                            // has nothing to pad with and the whole iteration ends.
                            if (ReferenceEquals(lastElements[i], lastElement))
                            {
                                yield break;
                            }

                            elements.Add(lastElements[i]);
                        }
                    }

                    // TValue is unconstrained, so when it is a non-nullable value type this
                    // comparison is always true and no row is dropped.
                    if (elements.All(el => getValue(el) != null))
                    {
                        yield return elements;
                    }

                    its = completed.Select(it => it.MoveNext()).ToList();
                }
            }
        }
        /// <summary>Resolves a sequence of elements into a subset of subsequences using a predicate as delimiter.</summary>
        /// <param name="source">The sequence to split into subsequences.</param>
        /// <param name="predicate">Every element for which this returns <c>true</c> delimits a new subsequence. The delimiter appears only as the first element of the subsequence it delimits. If it happens to be contained in the input sequence right after the last element of another delimited subsequence, it is returned as a separate subsequence with just itself as the single elelement.</param>
        /// <returns>A sequence of subsequences the splitBy sequence is divided into.</returns>
        public static IEnumerable<IReadOnlyCollection<T>> SplitBy<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            // The first element always starts the first subset, whatever the predicate returns.
            // Example: with x == 0, [0,1,0,2] gives [0,1], [0,2], and [1,0,0] gives [1], [0], [0].
            // An empty source yields nothing.
            var elements = source.ToList();

            var subset = elements.Take(1).ToList();
            foreach (var element in elements.Skip(1))
            {
                if (predicate(element))
                {
                    // ToReadOnly copies the subset before Clear, so clearing the reused list does
                    // not empty the yielded collection.
                    yield return subset.ToReadOnly();
                    subset.Clear();
                }
                subset.Add(element);
            }
            if (subset.Any())
            {
                yield return subset.ToReadOnly();
            }
        }
        /// <summary>
        /// Try to find a single element matching the predicate.
        /// </summary>
        /// <param name="source">The sequence to search.</param>
        /// <param name="predicate">The predicate that needs to evaluate to true.</param>
        /// <returns>The single element matching the predicate or default if no element is found or multiple are found.</returns>
        public static TSource TrySingleOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            var result = default(TSource);
            var found = false;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    if (found)
                    {
                        // Returns on the second match without reading the rest of source. The
                        // result cannot distinguish no match, several matches, or a match equal to
                        // default.
                        return default(TSource);
                    }

                    result = item;
                    found = true;
                }
            }

            return result;
        }
    }
}
