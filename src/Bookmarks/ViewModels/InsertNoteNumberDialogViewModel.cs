/*
 * Backs the insert-note-number dialog. It edits a single note name, which is validated on each
 * change by the validator given to the constructor, and it fills that name from the interaction
 * parameters when the dialog is opened.
 */
namespace Bookmarks.ViewModels
{
    using Common.Interaction;
    using Contracts.Interaction;
    using EnsureThat;
    using FluentValidation;
    using Validators;

    internal sealed class InsertNoteNumberDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        #region Fields

        private readonly InsertNoteNumberDialogViewModelValidator _insertNoteNumberDialogViewModelValidator;

        private string _noteName;

        #endregion

        #region Constructors and Destructors

        public InsertNoteNumberDialogViewModel(
            InsertNoteNumberDialogViewModelValidator insertNoteNumberDialogViewModelValidator)
        {
            // A null validator is rejected here because GetValidator hands back this same instance
            // for every validation.
            Ensure.That(insertNoteNumberDialogViewModelValidator).IsNotNull();

            _insertNoteNumberDialogViewModelValidator = insertNoteNumberDialogViewModelValidator;
        }

        #endregion

        #region Public Properties

        public string NoteName
        {
            get => _noteName;
            set => SetAndValidateValue(ref _noteName, value);
        }

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            var insertNoteNumberDialogInteractionParams = interactionParams as InsertNoteNumberDialogInteractionParams;

            // Parameters that are not InsertNoteNumberDialogInteractionParams, including null, set
            // NoteName to null. The property setter still runs validation in that case.
            NoteName = insertNoteNumberDialogInteractionParams?.NoteName;
        }

        #endregion

        #region Methods

        protected override IValidator GetValidator()
        {
            return _insertNoteNumberDialogViewModelValidator;
        }

        #endregion
    }
}
