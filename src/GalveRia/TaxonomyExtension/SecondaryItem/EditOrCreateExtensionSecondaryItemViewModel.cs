/*
 * Backs the dialog that creates or renames an extension secondary item. Construction gathers the
 * display labels of the domains in the selected node's section and the document's extension
 * prefix, then validates. Each Label change regenerates Name from the label, prefix and taxonomy
 * language and revalidates, and the validator built from the gathered labels rejects a Name that
 * clashes with an existing one. For an edit, the interaction request removes the edited domain's
 * own label from that set before loading its label.
 */
using Common.Interaction;
using Common.ViewModelInfrastructure;
using FluentValidation;
using Common.Helpers;
using GalveRia.Interfaces;
using Services.Contracts.CurrentDocument;
using System.Collections.Generic;
using System.Linq;
using TaxonomyData;
using EnsureThat;

namespace GalveRia.TaxonomyExtension.SecondaryItem
{
  internal sealed class EditOrCreateExtensionSecondaryItemViewModel : ConfirmationDialogViewModelBase, IInteractionAware
  {
    private readonly ITaxonomyViewModel _taxonomyViewModel;
    private readonly ISet<string> _domainLabels;
    private readonly string _extensionPrefix;
    private string _label;
    private string _name;

    public EditOrCreateExtensionSecondaryItemViewModel(
      ICurrentDocumentService currentDocumentService,
      ITaxonomyViewModel taxonomyViewModel)
    {
      EnsureThat.Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
      EnsureThat.Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
      _taxonomyViewModel = taxonomyViewModel;

      _domainLabels = taxonomyViewModel.CurrentTaxonomy
        .GetSectionDomains(taxonomyViewModel.SelectedNode.GetSectionNode().Id)
        .Select(dom => dom.DisplayLabel)
        .ToHashSet();

      _extensionPrefix = currentDocumentService.CurrentDocument.AuthorSettings.GetExtensionPrefixOrDefault();

      ValidateAllAsync();
    }

    public string Label
    {
      get { return _label; }
      set
      {
        // An unchanged value skips regenerating Name and revalidating.
        if (!SetValue(ref _label, value))
        {
          return;
        }

        // Name is set before validation because the uniqueness rule reads Name, not Label.
        Name = TaxonomyElementNameHelper.CreateNameFromLabel(_label, _extensionPrefix, GetLanguageCode());
        ValidateAllAsync();
      }
    }

    public string Name
    {
      get { return _name; }
      set { SetValue(ref _name, value); }
    }

    public void OnInteractionRequested(IInteractionParams interactionParams)
    {
      // Acts only when a domain member is selected and the request carries edit parameters;
      // otherwise nothing is loaded.
      var domainNodes = _taxonomyViewModel.SelectedDimensionNode as IDomainMemberNode;
      if (domainNodes == null)
      {
        return;
      }

      var editDomainParams = interactionParams as EditExtensionSecondaryItemDialogInteractionParams;
      if (editDomainParams == null)
      {
        return;
      }

      // Done before setting Label, whose validation would otherwise report the unchanged label as
      // a duplicate of itself.
      _domainLabels.Remove(domainNodes.DisplayLabel);

      Label = editDomainParams.Label;
    }

    #region Overrides

    protected override IValidator GetValidator()
    {
      return new EditOrCreateExtensionSecondaryItemViewModelValidator(_domainLabels, _extensionPrefix,
        GetLanguageCode());
    }

    private string GetLanguageCode()
    {
      return _taxonomyViewModel.CurrentTaxonomy.Language;
    }

    #endregion
  }
}
