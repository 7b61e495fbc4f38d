/*
 * Backs the insert-sequence dialog. It offers every SequenceType and CapitalizationType value,
 * fills the sequence ID choices from the interaction parameters when the dialog opens, and tracks
 * the user's sequence ID, optional bookmark name and formatting choices. Sequence ID and bookmark
 * name are validated through the injected FluentValidation validator on each change. Toggling
 * ShouldInsertBookmark revalidates the bookmark name, because its rules apply only while that flag
 * is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bookmarks.Enums;
using Bookmarks.Interaction;
using Bookmarks.ViewModels.Validators;
using Common.Extensions;
using Common.Helpers;
using Common.Interaction;
using EnsureThat;

namespace Bookmarks.ViewModels
{
    internal sealed class InsertSequenceDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        public IReadOnlyCollection<SequenceType> SequenceTypes { get; } = EnumHelper
            .AsList<SequenceType>().ToReadOnly();

        public IReadOnlyCollection<CapitalizationType> CapitalizationTypes { get; } = EnumHelper
            .AsList<CapitalizationType>().ToReadOnly();

        /// <summary>
        /// Bound to the sequence ID choices; the same instance is kept and refilled in
        /// OnInteractionRequested.
        /// </summary>
        public ObservableCollection<string> SequenceIds { get; } = new ObservableCollection<string>();

        public InsertSequenceDialogViewModel(InsertSequenceDialogViewModelValidator insertSequenceDialogViewModelValidator)
        {
            Ensure.That(insertSequenceDialogViewModelValidator).IsNotNull();

            _insertSequenceDialogViewModelValidator = insertSequenceDialogViewModelValidator;
            // Validates all properties once at construction, so the initial empty values are
            // checked before any edit.
            ValidateAllAsync();
        }

        public SequenceType SelectedSequenceType
        {
            get { return _selectedSequenceType; }
            set
            {
                if (!SetValue(ref _selectedSequenceType, value, nameof(SelectedSequenceType)))
                {
                    return;
                }

                // Recomputed only when the type actually changes: true for Alphabetical and
                // RomanNumeral, false for any other type.
                CanCapitalizationTypeBeChosen
                    = _selectedSequenceType is SequenceType.Alphabetical or SequenceType.RomanNumeral;
            }
        }

        public bool CanCapitalizationTypeBeChosen
        {
            get { return _canCapitalizationTypeBeChosen; }
            set { SetValue(ref _canCapitalizationTypeBeChosen, value, nameof(CanCapitalizationTypeBeChosen)); }
        }

        public CapitalizationType SelectedCapitalizationType
        {
            get { return _selectedCapitalizationType; }
            set { SetValue(ref _selectedCapitalizationType, value, nameof(SelectedCapitalizationType)); }
        }

        public string SelectedSequenceId
        {
            get { return _selectedSequenceId; }
            set
            {
                SetAndValidateValue(ref _selectedSequenceId, value, nameof(SelectedSequenceId));
            }
        }

        public bool ShouldInsertBookmark
        {
            get { return _shouldInsertBookmark; }
            set
            {
                if (!SetValue(ref _shouldInsertBookmark, value, nameof(ShouldInsertBookmark)))
                {
                    return;
                }

                // Rechecks BookmarkName because the validator applies its bookmark rules only
                // while this flag is true, so the name's errors follow the flag's new value.
                ValidateAsync(nameof(BookmarkName));
            }
        }

        public string BookmarkName
        {
            get { return _bookmarkName; }
            set
            {
                SetAndValidateValue(ref _bookmarkName, value, nameof(BookmarkName));
            }
        }

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Other parameter types are ignored and leave the current list untouched.
            if (interactionParams is not InsertSequenceDialogInteractionParams dialogParams)
            {
                return;
            }

            // The list is replaced, not appended to, so IDs from an earlier opening do not remain.
            SequenceIds.Clear();
            SequenceIds.AddRange(dialogParams.SequenceFieldIds);
        }

        protected override FluentValidation.IValidator GetValidator()
        {
            return _insertSequenceDialogViewModelValidator;
        }

        private readonly InsertSequenceDialogViewModelValidator _insertSequenceDialogViewModelValidator;
        private SequenceType _selectedSequenceType;
        private bool _canCapitalizationTypeBeChosen;
        private CapitalizationType _selectedCapitalizationType;
        private string _selectedSequenceId;
        private bool _shouldInsertBookmark;
        private string _bookmarkName;
    }
}
