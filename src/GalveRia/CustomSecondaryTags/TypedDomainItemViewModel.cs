/*
 * Wraps one typed domain item, which may have nested sub-items, for editing and validation. The
 * constructor builds child view models recursively through the factory and gives them the same
 * parent tags view model. Each item listens to its children's MemberValue changes and re-raises
 * IsValid. Values are stored on the model in invariant form and shown in the document's format
 * culture. Reading IsValid runs validation and updates IsValidMessage as a side effect. Items with
 * sub-items are validated through their children and leaf items through the validation service.
 * Both fail when another item under the same taxonomy, dimension and element has the same text
 * form.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Data;
using Common.ViewModelInfrastructure;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Services.Contracts.Versioning;

namespace GalveRia.CustomSecondaryTags
{
    public class TypedDomainItemViewModel : VersionableChangeTrackingViewModel
    {
        private readonly ITypedDomainItemViewModelFactory _typedDomainItemViewModelFactory;

        private readonly IValidationService _validationService;

        private readonly CustomSecondaryTagsViewModel _parent;

        private readonly ICurrentDocumentService _currentDocumentService;

        private readonly IDataService _dataService;

        private string _displayName;

        private string _isValidMessage;

        /// <summary>
        /// The last base argument is true only when the current document is not a DPM document. The
        /// display name is copied from the model before the sub-items are built.
        /// </summary>
        public TypedDomainItemViewModel(
            ITypedDomainItemViewModelFactory typedDomainItemViewModelFactory,
            ITypedDomainItem typedDomainItem,
            IValidationService validationService,
            CustomSecondaryTagsViewModel parent,
            ICurrentDocumentService currentDocumentService,
            IDataService dataService,
            ITimeStampGenerator timeStampGenerator,
            IPropertyChangeTracker<TypedDomainItemViewModel> propertyChangeTracker)
            : base(currentDocumentService, timeStampGenerator, propertyChangeTracker, !currentDocumentService.IsDpmDocument)
        {
            _typedDomainItemViewModelFactory = typedDomainItemViewModelFactory;
            _validationService = validationService;
            _parent = parent;
            _currentDocumentService = currentDocumentService;
            _dataService = dataService;
            this.TypedDomainItem = typedDomainItem;
            this._displayName = this.TypedDomainItem.DisplayName;

            this.InitializeSubItems();
        }

        public ObservableCollection<TypedDomainItemViewModel> Items { get; } = new ObservableCollection<TypedDomainItemViewModel>();

        public ITypedDomainItem TypedDomainItem { get; }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // When SetValue reports no change, the model is left alone. Otherwise the model
                // gets the trimmed text while this property keeps the text as typed, so " Sales "
                // is stored on the model as "Sales".
                if (!SetValue(ref _displayName, value))
                {
                    return;
                }
                this.TypedDomainItem.DisplayName = _displayName.Trim();
            }
        }

        public string MemberName
        {
            get
            {
                return this.TypedDomainItem == null ? string.Empty : this.TypedDomainItem.ElementName;
            }
            set
            {
                this.TypedDomainItem.ElementName = value;
                OnPropertyChanged(nameof(MemberName));
            }
        }

        public string MemberValue
        {
            get
            {
                if (this.TypedDomainItem == null || _currentDocumentService.CurrentDocument == null)
                {
                    return string.Empty;
                }

                var documentCulture = _currentDocumentService.CurrentDocument.FormatCulture;
                // The model holds the invariant value and the data service renders it for the
                // document culture; an empty result falls back to the stored text.
                var value = _dataService.GetFormatCultureBasedValue(documentCulture, this.TypedDomainItem.TypeDefinition, this.TypedDomainItem.ElementValue);

                return !string.IsNullOrEmpty(value) ? value : this.TypedDomainItem.ElementValue;
            }
            set
            {
                // The setter needs a current document and a non-null value. The getter, by
                // contrast, guards against a missing document.
                var trimmedValue = value.Trim();
                var documentCulture = _currentDocumentService.CurrentDocument.FormatCulture;
                var invariantValue = _dataService.GetInvariantCultureValue(documentCulture, this.TypedDomainItem.TypeDefinition, trimmedValue);

                // If the data service cannot produce an invariant form, the trimmed text is stored
                // as entered.
                this.TypedDomainItem.ElementValue = !string.IsNullOrEmpty(invariantValue) ? invariantValue : trimmedValue;
                OnPropertyChanged(nameof(MemberValue));
                // IsValid depends on the value, so bindings on it are told to read it again.
                OnPropertyChanged(() => IsValid);
            }
        }

        public bool IsValid
        {
            get
            {
                // Any sub-item makes this a complex item validated through its children; a leaf
                // item goes to the validation service.
                var valid = this.Items.Any() ? ValidateComplexType() : ValidateSimpleType();

                if (valid)
                {
                    // Only a pass clears the message here; the failing paths set their own message
                    // inside the validate methods.
                    IsValidMessage = null;
                }

                return valid;
            }
        }

        private bool ValidateComplexType()
        {
            var valid = ValidateStructure();
            if (!valid)
            {
                IsValidMessage = Properties.Resources.CustomSecondaryTagStructureInvalidMessage;
            }
            return valid;
        }

        private bool ValidateSimpleType()
        {
            var validationResult = ValidateValue(MemberValue);
            var valid = validationResult.IsValid;
            // With MinOccurs 1 and an empty value, the item fails with the empty-field message.
            // With MinOccurs 0 and an empty value, it passes with an empty message. A non-empty
            // value rejected by the service shows the service's message.
            if (!validationResult.IsValid && !string.IsNullOrEmpty(MemberValue))
            {
                IsValidMessage = validationResult.ValidationMessage;
            }
            else
            {
                if (this.TypedDomainItem.MinOccurs > 0 && string.IsNullOrEmpty(MemberValue))
                {
                    valid = false;
                    IsValidMessage = Properties.Resources.CustomSecondaryTagFieldEmptyMessage;
                }
                if (this.TypedDomainItem.MinOccurs == 0 && string.IsNullOrEmpty(MemberValue))
                {
                    valid = true;
                    IsValidMessage = string.Empty;
                }
            }

            // This check runs even after the value has passed. Another item with a different Id
            // but the same ToString text under the same taxonomy, dimension and element makes this
            // one invalid.
            var duplicates =
                _parent.GetDomainItems(TypedDomainItem.TaxonomyId, TypedDomainItem.DimensionId, TypedDomainItem.ElementName)
                    .Any(
                        item =>
                        item.ToString() == TypedDomainItem.ToString()
                        && item.Id != TypedDomainItem.Id);
            if (duplicates)
            {
                IsValidMessage = Properties.Resources.CustomSecondaryTagStructureInvalidMessage;
                return false;
            }

            return valid;
        }

        public string IsValidMessage
        {
            get
            {
                return _isValidMessage;
            }
            set
            {
                _isValidMessage = value;
                OnPropertyChanged(nameof(IsValidMessage));
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // An item with sub-items is read-only, so only leaf values are edited.
                return this.Items.Count > 0;
            }
        }

        private void SubItemMemberValueChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsValid));
        }

        private void InitializeSubItems()
        {
            foreach (var subDomainItem in this.TypedDomainItem.Items)
            {
                var typedDomainItemViewModel = _typedDomainItemViewModelFactory.Create(subDomainItem, _parent);

                // The weak event manager passes on only MemberValue changes and does not keep this
                // view model alive through the child's event.
                PropertyChangedEventManager.AddHandler(typedDomainItemViewModel, SubItemMemberValueChanged, nameof(TypedDomainItemViewModel.MemberValue));

                this.Items.Add(typedDomainItemViewModel);
            }
        }

        protected override Common.IVersionable GetVersionable()
        {
            return TypedDomainItem;
        }

        private ValidationResult ValidateValue(string value)
        {
            // Without a current document, the culture is passed as an empty string and DPM mode is
            // off.
            return _validationService.ValidateValue(_currentDocumentService.CurrentDocument != null ? _currentDocumentService.CurrentDocument.FormatCulture : string.Empty, value, TypedDomainItem.TypeDefinition, isDpmMode: _currentDocumentService.CurrentDocument?.IsDPMDocument == true);
        }

        private bool ValidateStructure()
        {
            // All stops at the first invalid child, so the children after it are not evaluated on
            // this pass.
            var valid = Items.All(subItem => subItem.IsValid);
            var duplicates =
                _parent.GetDomainItems(TypedDomainItem.TaxonomyId, TypedDomainItem.DimensionId, TypedDomainItem.ElementName)
                    .Any(
                        item =>
                        item.ToString() == TypedDomainItem.ToString()
                        && item.Id != TypedDomainItem.Id);
            // A duplicate fails the structure even when every child is valid; the caller then
            // shows the structure-invalid message.
            if (duplicates)
            {
                return false;
            }
            return valid;
        }
    }
}
