/*
 * Holds the taxonomy extension URI for taxonomies that support extensions. Validation is switched
 * on or off through HandleOnSelectedTaxonomyChanged, which also resets the import flag.
 */
using Common.ViewModelInfrastructure;
using Dialogs.NewDocumentWizard.ViewModels.Validators;
using FluentValidation;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public class TaxonomyExtensionViewModelBase : ValidatableViewModel
    {
        private bool _isTaxonomyExtensionSupported;

        public bool IsTaxonomyExtensionSupported
        {
            get => _isTaxonomyExtensionSupported;
            set => SetValue(ref _isTaxonomyExtensionSupported, value);
        }

        private string _taxonomyExtensionUri;

        public string TaxonomyExtensionUri
        {
            get => _taxonomyExtensionUri;
            // The value is normalised before it is stored: for example " ABC " becomes "abc", and
            // null stays null.
            set => SetAndValidateValue(ref _taxonomyExtensionUri, value?.Trim().ToLower());
        }

        private bool _isTaxonomyExtensionImportRequested;

        public bool IsTaxonomyExtensionImportRequested
        {
            get => _isTaxonomyExtensionImportRequested;
            set => SetValue(ref _isTaxonomyExtensionImportRequested, value);
        }

        /// <summary>
        /// When extensions are unsupported, the URI is cleared and validation is removed. When they
        /// are supported, defaultUri replaces any URI typed earlier.
        /// </summary>
        public void HandleOnSelectedTaxonomyChanged(bool isTaxonomyExtensionSupported, string defaultUri)
        {
            IsTaxonomyExtensionSupported = isTaxonomyExtensionSupported;

            if (IsTaxonomyExtensionSupported)
            {
                TaxonomyExtensionUri = defaultUri;
                CurrentValidator = new TaxonomyExtensionViewModelValidator();
            }
            else
            {
                TaxonomyExtensionUri = null;
                CurrentValidator = null;
            }

            IsTaxonomyExtensionImportRequested = false;
            // This runs after the validator swap, so every property is checked against the rules
            // chosen for the new taxonomy.
            this.ValidateAllAsync();
        }

        protected IValidator CurrentValidator;

        protected override IValidator GetValidator()
        {
            return CurrentValidator;
        }
    }
}
