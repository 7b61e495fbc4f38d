/*
 * Immutable variable with a raw name, an expression and a flag for whether that expression is
 * XPath-based. IsBindAsSequence is always false.
 */
using System.Xml.Serialization;
using EnsureThat;

namespace ValidationRules.Models.Variables
{
    public sealed class InlineVariable : VariableBase
    {
        public InlineVariable(
            string? name,
            string rawName,
            string expression,
            bool isBasedOnXPathExpression)
            : base(name, false)
        {
            // Both checks run after the base constructor has already validated name.
            Ensure.That(rawName, nameof(rawName)).IsNotNullOrWhiteSpace();
            Ensure.That(expression, nameof(expression)).IsNotNullOrWhiteSpace();

            RawName = rawName;
            Expression = expression;
            IsBasedOnXPathExpression = isBasedOnXPathExpression;
        }

        #region Properties

        /// <summary>
        /// Get-only with no parameterless constructor, so XmlSerializer cannot create this type.
        /// </summary>
        public string RawName { get; }

        public string Expression { get; }

        public bool IsBasedOnXPathExpression { get; }

        #endregion
    }
}
