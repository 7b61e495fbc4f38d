using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Common.Extensions;
using EnsureThat;

namespace Data
{
    /// <summary>
    /// Represents an Xbrl <c>transformation rule registry</c>.
    /// </summary>
    public sealed class XbrlTransformationRuleRegistry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XbrlTransformationRuleRegistry" /> class.
        /// </summary>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="namespace">
        /// The namespace.
        /// </param>
        /// <param name="valueToZeroTransformationRule">
        ///     The <see cref="ValueToZeroTransformationRule"/>.
        /// </param>
        /// <param name="transformationRules">
        /// The transformation rules.
        /// </param>
        public XbrlTransformationRuleRegistry(
            int version,
            string @namespace,
            ValueToZeroTransformationRule valueToZeroTransformationRule,
            IEnumerable<XbrlTransformationRule> transformationRules)
        {
            // Version is not validated; any int, including zero or a negative, is accepted.
            Ensure.That(@namespace, "namespace").IsNotNullOrWhiteSpace();
            Ensure.That(valueToZeroTransformationRule, "valueToZeroTransformationRule").IsNotNull();
            Ensure.That(transformationRules, "transformationRules").IsNotNull();

            this.Version = version;
            this.Namespace = @namespace;
            this.ValueToZeroTransformationRule = valueToZeroTransformationRule;
            // The rules are snapshotted into a read-only collection, so the registry cannot be
            // changed after construction.
            this.Rules = transformationRules.ToReadOnly();
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public int Version { get; }

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        public string Namespace { get; }

        /// <summary>
        /// Gets the <see cref="ValueToZeroTransformationRule"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "Represents transformation rule")]
        public ValueToZeroTransformationRule ValueToZeroTransformationRule { get; }

        /// <summary>
        /// Gets the rules.
        /// </summary>
        public IReadOnlyCollection<XbrlTransformationRule> Rules { get; }
    }
}
