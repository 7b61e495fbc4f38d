using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Common.Extensions;
using EnsureThat;
using MoreLinq;

namespace Data
{
    /// <summary>
    /// Represents a validation entry point for a single schema file.
    /// </summary>
    public sealed class ValidationEntryPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationEntryPoint"/> class.
        /// </summary>
        /// <param name="ids">
        /// The entry ids.
        /// </param>
        /// <param name="validationRules">
        /// The validation rules.
        /// </param>
        public ValidationEntryPoint(IEnumerable<string> ids, IEnumerable<IAuthorityValidationRule> validationRules)
        {
            Ensure.That(ids, "ids").IsNotNull();
            Ensure.That(validationRules, "validationRules").IsNotNull();

            // Ids become a set, so duplicate ids collapse into one and their order is not kept.
            this.Ids = ids.ToHashSet();
            // The rules are copied into a read-only collection, so later changes to the source
            // sequence are not seen here.
            this.ValidationRules = validationRules.ToReadOnly();
        }

        /// <summary>
        /// Gets the identifiers.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Represents the regulatory authority and taxonomy identifiers")]
        public ISet<string> Ids { get; }

        /// <summary>
        /// Gets the validation rules.
        /// </summary>
        /// <value>
        /// The validation rules.
        /// </value>
        public IReadOnlyCollection<IAuthorityValidationRule> ValidationRules { get; }
    }
}
