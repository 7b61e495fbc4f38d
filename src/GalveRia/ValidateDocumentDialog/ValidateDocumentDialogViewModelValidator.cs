/*
 * FluentValidation rules for the validate-document dialog. The authority selection is checked by
 * its own validator, and its XmlEnvelope by a separate envelope validator, both when the dialog
 * view model is validated.
 */
using DocumentCreationInfrastructure.ViewModels;
using DocumentCreationInfrastructure.Validators;
using FluentValidation;

namespace GalveRia.ValidateDocumentDialog
{
    internal sealed class ValidateDocumentDialogViewModelValidator : AbstractValidator<ValidateDocumentDialogViewModel>
    {
        public ValidateDocumentDialogViewModelValidator()
        {
            RuleFor(vm => vm.AuthoritySelection).SetValidator(new EnvelopedAuthoritySelectionViewModelValidator());
            RuleFor(vm => vm.AuthoritySelection.XmlEnvelope).SetValidator(new XmlEnvelopeViewModelValidator());
        }
    }
}
