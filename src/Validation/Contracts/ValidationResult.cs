/*
 * Mutable implementation of IValidationResult that adds navigation data: anchor ids, an element
 * name, an optional calculation node and a custom rule id.
 */
using SuccincT.Options;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Validation.Contracts
{
    public class ValidationResult : IValidationResult
    {
        public ValidationResultType Result { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// AnchorIds starts as an empty list, so a new result cannot navigate until ids are
        /// assigned; assigning null would make this throw.
        /// </summary>
        public bool CanNavigateToItemPosition => AnchorIds.Any();

        public string Message { get; set; }

        public string EnrichedTaxonomyMessages { get; set; }

        public string ElementName { get; set; }

        public IReadOnlyCollection<string> AnchorIds { get; set; } = new List<string>();

        public Option<Guid> CalculationNodeId { get; set; } = Option<Guid>.None();

        public Guid CustomRuleId { get; set; }

        public string ExpressionWithValues { get; set; }

        public string EvaluationResult { get; set; }
    }
}
