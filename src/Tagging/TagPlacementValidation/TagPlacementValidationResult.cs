/*
 * Combines step results into an overall verdict and a message. The result is valid only when every
 * step is valid, which also holds for an empty list. The message lists each failed step's text
 * formatted with the context description, and only in the TagValidation context adds at most one
 * instruction line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tagging.Contracts.TagPlacementValidation;
using Common.Helpers;
using Tagging.Properties;
using EnsureThat;

namespace Tagging.TagPlacementValidation
{
    internal sealed class TagPlacementValidationResult : ITagPlacementValidationResult
    {
        private readonly TagPlacementValidationContext _context;
        /// <summary>
        /// The success-only constructor leaves this empty list in place, so that instance has no
        /// failure lines to print.
        /// </summary>
        private readonly IReadOnlyCollection<ITagPlacementValidationStepResult> _validationStepResults = new List<ITagPlacementValidationStepResult>();

        private TagPlacementValidationResult(bool isValid)
        {
            IsValid = isValid;
        }

        public TagPlacementValidationResult(IEnumerable<ITagPlacementValidationStepResult> validationStepResults, TagPlacementValidationContext validationContext)
        {
            Ensure.That(validationStepResults, nameof(validationStepResults)).IsNotNull();

            // ToList copies the sequence, so later changes to the source cannot alter the verdict
            // or message.
            _validationStepResults = validationStepResults.ToList();
            IsValid = _validationStepResults.All(r => r.IsValid);
            _context = validationContext;
        }

        public static TagPlacementValidationResult CreateValidationSuccess() => new TagPlacementValidationResult(true);

        public bool IsValid { get; }

        public string GetValidationMessage()
        {
            StringBuilder result = new StringBuilder();
            List<ITagPlacementValidationStepResult> failures = _validationStepResults.Where(r => r.IsValid == false).ToList();

            foreach (ITagPlacementValidationStepResult failure in failures)
            {
                result.AppendLine(failure.GetValidationMessage(_context.GetDescription()));
            }

            if (_context == TagPlacementValidationContext.TagValidation)
            {
                AddInstructions(failures, result);
            }

            return result.ToString();
        }

        /// <summary>
        /// Exclusion takes precedence: when any failure asks for exclusion, only that line is
        /// added. Example: a section failure plus a position failure yields the exclusion line
        /// alone.
        /// </summary>
        private void AddInstructions(List<ITagPlacementValidationStepResult> failures, StringBuilder result)
        {
            if (failures.Any(f => f.ShouldFailureResultInTagExclusion))
            {
                result.AppendLine(Resources.TagPlacementValidationTagExcluded);
                return;
            }

            if (failures.Any(f => f.ShouldFailureResultInTagExpansion))
            {
                result.AppendLine(Resources.TagPlacementValidationTagExpanded);
            }
        }
    }
}
