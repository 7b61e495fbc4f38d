using System;

namespace Data.ExtensionTax
{
    /// <summary>
    /// Selects a section code by the value of an author setting, e.g. the section used when
    /// IsProfitOrLossFunction is true. Selectors with the same setting and value are equal.
    /// </summary>
    public sealed class SectionCodeSelector : IEquatable<SectionCodeSelector>
    {
        public SectionCodeSelector(string authorSettingsPropertyName, bool value)
        {
            AuthorSettingsPropertyName = authorSettingsPropertyName;
            Value = value;
        }

        public string AuthorSettingsPropertyName { get; }

        public bool Value { get; }

        public bool Equals(SectionCodeSelector other)
        {
            return other != null && AuthorSettingsPropertyName == other.AuthorSettingsPropertyName && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SectionCodeSelector);
        }

        public override int GetHashCode()
        {
            return ((AuthorSettingsPropertyName?.GetHashCode() ?? 0) * 397) ^ Value.GetHashCode();
        }
    }
}
