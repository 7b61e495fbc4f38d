/*
 * An immutable label-and-value pair for one enumeration choice. It offers a combined display label
 * and shared instances for the empty, null, true and false choices.
 */
using System;
using System.Runtime.CompilerServices;

namespace TaxonomyData
{
    public class EnumMember : IEquatable<EnumMember>
    {
        public EnumMember(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        public string Value { get; }

        public string DisplayLabel
        {
            get
            {
                // For example, label "Red" with value "R" gives "Red (R)", and label and value
                // both "Red" give "Red". A null or empty label gives an empty string even when a
                // value exists.
                if (string.IsNullOrEmpty(Label)) return string.Empty;
                return string.IsNullOrEmpty(Value) || string.Equals(Label, Value, StringComparison.Ordinal) ? Label : Label + " (" + Value + ")";
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EnumMember);
        }

        /// <summary>
        /// Compares Label and DisplayLabel, not Value, so values hidden by DisplayLabel do not
        /// count; the hash uses the same two.
        /// </summary>
        public bool Equals(EnumMember other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return string.Equals(Label, other.Label, StringComparison.Ordinal) &&
                   string.Equals(DisplayLabel, other.DisplayLabel, StringComparison.Ordinal);
        }


        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 keeps swapped label and display label from giving the same hash.
                return (Label?.GetHashCode() * 397 ?? 0) ^ DisplayLabel.GetHashCode();
            }
        }

        public override string ToString()
        {
            // Label and value are joined with no separator.
            return Label + Value;
        }

        /// <summary>
        /// Empty has a null Label and Value, so its DisplayLabel is an empty string.
        /// </summary>
        public static EnumMember Empty { get; } = new EnumMember(null, null);
        public static EnumMember NullValue { get; } = new EnumMember("Null value", string.Empty);
        /// <summary>
        /// Both use the lower-cased boolean word as label and value, so their DisplayLabel shows
        /// the word only once.
        /// </summary>
        public static EnumMember TrueValue { get; } = new EnumMember(bool.TrueString.ToLower(), bool.TrueString.ToLower());
        public static EnumMember FalseValue { get; } = new EnumMember(bool.FalseString.ToLower(), bool.FalseString.ToLower());
    }
}
