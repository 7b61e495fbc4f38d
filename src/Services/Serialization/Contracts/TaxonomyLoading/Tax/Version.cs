/*
 * Represents a version as any number of integer parts and compares them numerically, part by part.
 * Missing trailing parts count as zero, so 1.2 and 1.2.0 are equal. Equals and all the operators
 * route through Comparer<Version>.Default, which keeps them consistent with CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Services.Serialization.Contracts.TaxonomyLoading.Tax
{
    public sealed class Version : IComparable<Version>, IEquatable<Version>
    {
        private static readonly Regex SubversionRegex = new Regex(@"(\d+)", RegexOptions.Compiled);

        public Version(IReadOnlyList<int> subversions)
        {
            Subversions = subversions;
        }

        public static Version Parse(string s)
        {
            // Every run of digits becomes one part and anything else acts as a separator, so
            // "2.10-beta3" gives 2, 10, 3. Text with no digits gives an empty list, which compares
            // equal to 0. A digit run too large for an int throws OverflowException.
            return new Version(SubversionRegex.Matches(s).Cast<Match>().Select(m => int.Parse(m.Value)).ToList());
        }

        public IReadOnlyList<int> Subversions { get; }

        public override string ToString()
        {
            return string.Join(".", Subversions.Select(s => s.ToString("D")));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Version);
        }

        public bool Equals(Version other)
        {
            // Uses "is null" rather than ==, because == is overloaded here and would call back
            // into the comparer.
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return this == other;
        }

        public override int GetHashCode()
        {
            // Trailing zero parts are skipped so that 1.0 and 1 hash alike, matching CompareTo.
            int last = Subversions.Count - 1;
            while (last >= 0 && Subversions[last] == 0)
                --last;
            int hash = 17;
            for (int i = 0; i <= last; ++i)
                hash = unchecked(hash * 31 + Subversions[i]);
            return hash;
        }

        public int CompareTo(Version other)
        {
            int GetSubversion(Version version, int index)
            {
                if (index >= version.Subversions.Count)
                    return 0;

                return version.Subversions[index];
            }

            for (int i = 0,
                     count = Math.Max(Subversions.Count, other.Subversions.Count);
                 i < count;
                 ++i)
            {
                // Example: comparing 1.10 with 1.9 checks 1 against 1, then 10 against 9, and
                // returns a positive result, so the order is numeric, not textual.
                var comparison = GetSubversion(this, i).CompareTo(GetSubversion(other, i));
                if (comparison != 0)
                    return comparison;
            }

            return 0;
        }

        public static bool operator ==(Version left, Version right)
        {
            return Compare(left, right) == 0;
        }

        public static bool operator !=(Version left, Version right)
        {
            return Compare(left, right) != 0;
        }

        public static bool operator <(Version left, Version right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(Version left, Version right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator <=(Version left, Version right)
        {
            return Compare(left, right) <= 0;
        }

        public static bool operator >=(Version left, Version right)
        {
            return Compare(left, right) >= 0;
        }

        private static int Compare(Version left, Version right)
        {
            // Comparer<Version>.Default orders null before any instance and treats two nulls as
            // equal. This lets the operators accept null operands without calling CompareTo on
            // them.
            return Comparer<Version>.Default.Compare(left, right);
        }
    }
}
