/*
 * Requires a taxonomy node to be selected while the create-tag dialog copies an existing tag. When
 * the dialog is in tag-creating mode, the rule is skipped.
 */
namespace GalveRia.TaxonomyExtension.CreateTag
{
    using FluentValidation;
    using Properties;

    internal sealed class CopyExistingTagValidator : AbstractValidator<CreateExtensionTagDialogViewModel>
    {
        public CopyExistingTagValidator()
        {
            RuleFor(vm => vm.SelectedTaxonomyNode)
               .NotEmpty().WithMessage(Resources.CreateExtensionTagDialogViewModelValidatorTaxonomyNodeNotSelectedErrorMessage)
               .When(ShouldValidate);
        }

        private static bool ShouldValidate(CreateExtensionTagDialogViewModel vm)
        {
            return !vm.IsInTagCreatingMode;
        }
    }
}
