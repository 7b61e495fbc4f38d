/*
 * Dialog wrapper around the definition node form, which passes its constructor arguments on to the
 * form's view model.
 */
using Common.Interaction;
using GalveRia.Interfaces;
using Services.Contracts.CurrentDocument;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
    internal sealed class AddOrUpdateDefinitionNodeViewModel : ConfirmationDialogViewModelBase
    {
        public AddOrUpdateDefinitionNodeViewModel(ICurrentDocumentService currentDocumentService, ITaxonomyViewModel taxonomyViewModel, string name, string nameSuffix)
        {
            AddOrUpdateDefinitionNodeControlViewModel = new AddOrUpdateDefinitionNodeControlViewModel(currentDocumentService, taxonomyViewModel, name, nameSuffix);
        }
        
        public AddOrUpdateDefinitionNodeControlViewModel AddOrUpdateDefinitionNodeControlViewModel { get; }

        protected override bool CanConfirm()
        {
            // Both the label and the English label are validated separately, so confirming needs
            // both view models to report no errors.
            return !AddOrUpdateDefinitionNodeControlViewModel.HasErrors && !AddOrUpdateDefinitionNodeControlViewModel.LabelInEnglishControlViewModel.HasErrors;
        }
    }
}
