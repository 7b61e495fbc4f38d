using System.Text.RegularExpressions;
using EnsureThat;
using SuccincT.Options;

namespace Data
{
    /// <summary>
    ///     The rule for value-to-zero transformation.
    /// </summary>
    public sealed class ValueToZeroTransformationRule
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ValueToZeroTransformationRule"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="validValueRegex">The valid value regex.</param>
        /// <param name="valueToUse">
        ///     The value which must be used in the value-to-zero transformation, could be an empty
        ///     <see cref="Option{T}"/>.
        /// </param>
        public ValueToZeroTransformationRule(string name, Regex validValueRegex, Option<string> valueToUse)
        {
            // The name must contain non-whitespace text, while the regex is only checked for null.
            Ensure.That(name, "name").IsNotNullOrWhiteSpace();
            Ensure.That(validValueRegex, "validValueRegex").IsNotNull();
            // An empty Option is allowed; only a null Option reference is rejected.
            Ensure.That(valueToUse, "valueToUse").IsNotNull();

            Name = name;
            ValidValueRegex = validValueRegex;
            ValueToUse = valueToUse;
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the <c>ValidValueRegex</c>.
        /// </summary>
        public Regex ValidValueRegex { get; }

        /// <summary>
        ///     Gets the value to use in an appropriate transformation.
        /// </summary>
        /// <value>
        ///     The value to use in an appropriate transformation.
        /// </value>
        public Option<string> ValueToUse { get; }
    }
}
