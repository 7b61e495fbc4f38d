/*
 * Checks and carries out the removal of dimensions and domain members from the current taxonomy,
 * using the current document's XBRL tags to decide whether a node is still in use. A tag counts
 * for a domain when one of its scenario entries is an explicit member reference naming that
 * domain; a dimension's tags are those of all its domains. The Can methods show an error and
 * return false when blocked, and each TryRemove method runs its check first and returns quietly on
 * failure.
 */
using Common.Extensions;
using FluentValidation;
using MoreLinq;
using GalveRia.Interfaces;
using GalveRia.Properties;
using Services.Contracts.CurrentDocument;
using Services.Application.Contracts.MessageService;
using System.Collections.Generic;
using System.Linq;
using Tagging.Contracts.TaxonomyExtension;
using TaxonomyData.Extensions;

namespace GalveRia.TaxonomyExtension
{
  internal sealed class DefinitionNodeManagingService : IDefinitionNodeManagingService
  {
    private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;
    private readonly ICurrentDocumentService _currentDocumentService;
    private readonly ITaxonomyViewModel _taxonomyViewModel;
    private readonly IMessageService _messageService;

    public DefinitionNodeManagingService(
      ICurrentlyTaggingStateService currentlyTaggingStateService,
      ICurrentDocumentService currentDocumentService,
      ITaxonomyViewModel taxonomyViewModel,
      IMessageService messageService)
    {
      _currentlyTaggingStateService = currentlyTaggingStateService;
      _currentDocumentService = currentDocumentService;
      _taxonomyViewModel = taxonomyViewModel;
      _messageService = messageService;
    }

    /// <summary>
    /// Only tags in the selected section block a dimension; tags elsewhere are allowed, and with no
    /// tags at all, All returns true.
    /// </summary>
    public bool CanUpdateDimensionNode(TaxonomyData.IDimensionNode dimension)
    {
      var id = _currentlyTaggingStateService.SelectedSection.Id;
      var associatedTags = GetAssociatedTags(dimension);
      if (associatedTags.All(t => t.ExtensionSectionNodeId != id))
      {
        return true;
      }

      _messageService.ShowError(Resources.CannotDeleteOrRenameDimensionErrorMessage);
      return false;
    }

    /// <summary>
    /// Unlike a dimension, a domain is blocked by any tag that references it, whatever the tag's
    /// section.
    /// </summary>
    public bool CanUpdateDomainNode(TaxonomyData.DomainMemberNode domain)
    {
      var associatedTags = GetAssociatedTags(domain);
      if (!associatedTags.Any())
      {
        return true;
      }

      _messageService.ShowError(Resources.CannotDeleteOrRenameDomainErrorMessage);
      return false;
    }

    public void TryRemoveDimensionNode(TaxonomyData.IDimensionNode dimension)
    {
      var currentTaxonomy = _taxonomyViewModel.CurrentTaxonomy;

      if (!CanUpdateDimensionNode(dimension))
      {
        return;
      }

      // Without a hypercube for the selected section, nothing is removed.
      if (!currentTaxonomy.TryGetSectionHypercube(_currentlyTaggingStateService.SelectedSection.Id).Match(out TaxonomyData.HypercubeNode hypercube))
      {
        return;
      }

      hypercube.Dimensions.Remove(dimension);

      // Tags can still exist here, but only in other sections, since the check above rejected
      // those in the selected one.
      var dimensionHasChanges = GetAssociatedTags(dimension).Any();
      // Evaluated after the removal above, so the hypercube just edited no longer holds the
      // dimension.
      var taxonomyContainsDimension =
        currentTaxonomy.ExtensionTaxonomy.Definition.Hypercubes.Values.Any(hc => hc.Dimensions.Contains(dimension));
      var shouldRemoveFromExtensionTaxonomy = dimension.IsExtension && !dimensionHasChanges && !taxonomyContainsDimension;

      if (shouldRemoveFromExtensionTaxonomy)
      {
        currentTaxonomy.RemoveExtensionDimension(dimension);
      }
    }

    public void TryRemoveDomainMemberNode(TaxonomyData.DomainMemberNode domain)
    {
      var currentTaxonomy = _taxonomyViewModel.CurrentTaxonomy;

      if (!CanUpdateDomainNode(domain))
      {
        return;
      }

      var dim = currentTaxonomy.GetExtensionDimensionById(domain.DimensionId);

      // A nested domain is detached from the parent that lists it as a child; a top-level domain
      // is detached from the dimension's own Domains list.
      var parentDomain = dim.GetAllDimensionDomains()
        .FirstOrDefault(d => d.Children.Contains(domain));

      if (parentDomain != null)
      {
        parentDomain.Children.Remove(domain);
      }
      else
      {
        dim.Domains.Remove(domain);
      }

      currentTaxonomy.RemoveExtensionDomain(domain);
    }

    /// <summary>
    /// A tag that references several of the dimension's domains appears once per domain; callers
    /// only use Any and All, so the duplicates do not change the result.
    /// </summary>
    private IEnumerable<Data.IXbrlTag> GetAssociatedTags(TaxonomyData.IDimensionNode dimension)
    {
      return dimension.GetAllDimensionDomains()
        .SelectMany(GetAssociatedTags);
    }

    private IEnumerable<Data.IXbrlTag> GetAssociatedTags(TaxonomyData.IDomainMemberNode domainItem)
    {
      return _currentDocumentService.CurrentDocument.XbrlTags.Items
        .Where(t => t.ScenarioContent.Any(s => IsExplicitReferenceAssociatedWithDomain(s, domainItem)));
    }

    /// <summary>
    /// Matches by exact Name; other kinds of reference never match.
    /// </summary>
    private static bool IsExplicitReferenceAssociatedWithDomain(Data.BaseDomainMemberReference domainReference, TaxonomyData.IDomainMemberNode domainItem)
    {
      var explicitDomainMemberReference = domainReference as Data.ExplicitDomainMemberReference;
      return explicitDomainMemberReference != null && explicitDomainMemberReference.Member == domainItem.Name;
    }
  }
}
