/*
 * Validates the root name editor, requiring a non-empty Name with report-worded messages. No
 * sibling uniqueness check is made.
 */
using Common;
using FluentValidation;

namespace DocumentSegments.ViewModels.Validators
{
    internal sealed class RaSegmentHierarchyRootNameEditorValidator : AbstractValidator<RaSegmentHierarchyRootNameEditorViewModel>
    {
        public RaSegmentHierarchyRootNameEditorValidator()
        {
            InitializeValidationRules();
        }

        private void InitializeValidationRules()
        {
            RuleFor((vm) => vm.Name)
                .NotEmpty().WithMessage("Report name cannot be empty")
                .NotNull().WithMessage("Report name cannot be null");
        }
    }
}
