/*
 * Holds the state of the form that names a definition node: the label being typed, a nested
 * English-label view model, and the caption for the label field, which depends on the taxonomy
 * language. The validator is built from the name suffix, the document's extension prefix and the
 * current taxonomy, and it is handed to the base class through GetValidator. The English-label
 * view model reuses the same validator's uniqueness check, so both labels are tested against one
 * set of member names.
 */
using FluentValidation;
using Common.ViewModelInfrastructure;
using Data;
using GalveRia.Interfaces;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
    internal sealed class AddOrUpdateDefinitionNodeControlViewModel : ValidatableViewModel
    {
        private readonly AddOrUpdateDefinitionNodeValidator _addOrRenameDefinitionNodeValidator;
        private readonly ApplicationTaxonomy _taxonomy;

        private string _label;

        public AddOrUpdateDefinitionNodeControlViewModel(ICurrentDocumentService currentDocumentService, ITaxonomyViewModel taxonomyViewModel, string name, string nameSuffix)
        {
			var extensionPrefix = currentDocumentService.CurrentDocument.AuthorSettings.GetExtensionPrefixOrDefault();

            _addOrRenameDefinitionNodeValidator = new AddOrUpdateDefinitionNodeValidator(nameSuffix, extensionPrefix, taxonomyViewModel.CurrentTaxonomy);
            _taxonomy = taxonomyViewModel.CurrentTaxonomy;

			// A blank English label passes; any other English label must give member names, with
			// the suffix added, that are unique under both prefixes.
			LabelInEnglishControlViewModel = new LabelInEnglishControlViewModel(extensionPrefix, _taxonomy, (_, label) => string.IsNullOrWhiteSpace(label) || _addOrRenameDefinitionNodeValidator.IsUniqueMemberLabel(label));

			_label = name;

            // Runs only after LabelInEnglishControlViewModel is assigned, because the validator's
            // BeUnique rule reads it.
            ValidateAllAsync();
        }

		public LabelInEnglishControlViewModel LabelInEnglishControlViewModel { get; }

		public string Label
        {
            get { return _label; }
            set { SetAndValidateValue(ref _label, value); }
        }

		public string LabelTextBlockText => IsNonDefaultLanguageSelected ? Properties.Resources.LabelInReportLanguageTextBlockText : Properties.Resources.ConfigureTableLabelTextBlockText;

        /// <summary>
        /// Any taxonomy language other than "en" switches the caption to the report-language text.
        /// </summary>
        public bool IsNonDefaultLanguageSelected => _taxonomy.Language != "en";

        protected override IValidator GetValidator()
        {
            return _addOrRenameDefinitionNodeValidator;
        }
    }
}
