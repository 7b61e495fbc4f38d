// Stands in for SuccincT (not served by any registry here): the sequence-to-option extensions the
// parts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SuccincT.Options
{
    public static class OptionExtensions
    {
        public static Option<T> TryFirst<T>(this IEnumerable<T> source)
        {
            foreach (var item in source)
                return Option<T>.Some(item);
            return Option<T>.None();
        }

        public static Option<T> TryFirst<T>(this IEnumerable<T> source, Func<T, bool> predicate) =>
            source.Where(predicate).TryFirst();

        public static Option<T> TryLast<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var result = Option<T>.None();
            foreach (var item in source.Where(predicate))
                result = Option<T>.Some(item);
            return result;
        }

        /// <summary>None when the sequence holds no item, or more than one.</summary>
        public static Option<T> TrySingle<T>(this IEnumerable<T> source)
        {
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                    return Option<T>.None();
                var item = e.Current;
                return e.MoveNext() ? Option<T>.None() : Option<T>.Some(item);
            }
        }

        public static Option<T> TrySingle<T>(this IEnumerable<T> source, Func<T, bool> predicate) =>
            source.Where(predicate).TrySingle();

        /// <summary>The values of the options that have one, in order.</summary>
        public static IEnumerable<T> Choose<T>(this IEnumerable<Option<T>> options) =>
            options.Where(o => o.HasValue).Select(o => o.Value);

        public static Option<T> Flatten<T>(this Option<Option<T>> option) =>
            option.HasValue ? option.Value : Option<T>.None();
    }

    public static class OptionExtensionsForGeneralTypes
    {
        /// <summary>None for a null reference, Some otherwise.</summary>
        public static Option<T> ToOption<T>(this T value) => value;

        /// <summary>Some when the value is a T, None otherwise (null included).</summary>
        public static Option<T> TryCast<T>(this object value) => value is T cast ? Option<T>.Some(cast) : Option<T>.None();
    }

    /// <summary>Named by the parts' <c>using static</c>; they call nothing in it.</summary>
    public static class OptionExtensionsForOption
    {
    }

    /// <summary>Named by the parts' <c>using static</c>; they call nothing in it.</summary>
    public static class OptionImports
    {
    }
}
