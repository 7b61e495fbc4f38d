/*
 * Holds a string literal with its surrounding quote characters removed.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using EnsureThat;
    using EnsureThat.Hints;

    internal sealed class StringValue : ValueElementBase
    {
        private readonly char[] Quotes = new[] { '"', '\'' };

        public StringValue([NotNull, ValidatedNotNull] string stringValue)
        {
            Ensure.That(stringValue, nameof(stringValue)).IsNotNull();

            // Removes every leading and trailing double or single quote, so "'abc'" and "\"abc'"
            // both yield abc.
            Value = stringValue.Trim(Quotes);
        }

        public string Value { get; }

        public override string ToString()
        {
            return Value;
        }
    }
}
