/*
 * View model for the add-or-edit footnote dialog. It receives its starting text through the
 * interaction callback. Each edit is checked by the injected validator, which the base class
 * obtains through GetValidator.
 */
using Common.Interaction;
using EnsureThat;
using FluentValidation;

namespace GalveRia.TagFootnote
{
    internal sealed class AddOrEditTagFootnoteDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        private readonly AddOrEditTagFootnoteDialogViewModelValidator _addOrEditTagFootnoteDialogViewModelValidator;
        private string _footnote;

        public AddOrEditTagFootnoteDialogViewModel(AddOrEditTagFootnoteDialogViewModelValidator addOrEditTagFootnoteDialogViewModelValidator)
        {
            Ensure.That(addOrEditTagFootnoteDialogViewModelValidator, nameof(addOrEditTagFootnoteDialogViewModelValidator)).IsNotNull();

            _addOrEditTagFootnoteDialogViewModelValidator = addOrEditTagFootnoteDialogViewModelValidator;
        }

        public string Footnote
        {
            get => _footnote;
            // Assignment goes through the base class's SetAndValidateValue, which
            // OnInteractionRequested also reaches when it prefills the text.
            set => SetAndValidateValue(ref _footnote, value);
        }

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Parameters of any other type are ignored, and Footnote is left unchanged.
            if (!(interactionParams is AddOrEditTagFootnoteDialogInteractionParams p))
            {
                return;
            }

            Footnote = p.Footnote;
        }

        protected override IValidator GetValidator()
        {
            return _addOrEditTagFootnoteDialogViewModelValidator;
        }
    }
}
