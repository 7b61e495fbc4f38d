/*
 * Builds the taxonomy selector tree with license flags. It starts from a Clone of the configured
 * tree for the given dpmOnly filter and marks each authority, the second level under each
 * jurisdiction, as licensed or not using the licensing service. When only licensed taxonomies are
 * wanted, it removes unlicensed authorities and then any jurisdiction left with no authorities.
 */
using System.Collections.Generic;
using Data;
using EnsureThat;
using Services.Contracts.Taxonomy;
using Services.Contracts.TaxonomyLicensing;
using Services.Interfaces;

namespace Services.TaxonomyLicensing
{
  internal sealed class TaxonomyLicensingService : ITaxonomyLicensingService
  {
    private readonly ILicensingService _licensingService;
    private readonly ITaxonomyService _taxonomyService;
    public TaxonomyLicensingService(ILicensingService licensingService, ITaxonomyService taxonomyService)
    {
      Ensure.That(licensingService, nameof(licensingService)).IsNotNull();
      Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

      _licensingService = licensingService;
      _taxonomyService = taxonomyService;
    }

    public TaxonomySelectorItem InitializeAllTaxonomies(bool dpmOnly)
    {
      var taxonomies = _taxonomyService.GetTaxonomyConfiguration(dpmOnly);
      return InitTaxonomyLicenses(taxonomies, false);
    }

    public TaxonomySelectorItem InitializeLicensedTaxonomies(bool dpmOnly)
    {
      var taxonomies = _taxonomyService.GetTaxonomyConfiguration(dpmOnly);
      return InitTaxonomyLicenses(taxonomies, true);
    }

    private TaxonomySelectorItem InitTaxonomyLicenses(TaxonomySelectorItem taxonomySelectorItem, bool removeUnlicensedNodes)
    {
      var item = taxonomySelectorItem.Clone(null);
      // A tree without jurisdictions is returned as is, with nothing to license.
      if (item.Children == null || item.Children.Count == 0)
      {
        return item;
      }

      foreach (var jurisdiction in item.Children)
      {
        foreach (var authority in jurisdiction.Children)
        {
          // Only authorities get a license flag. Jurisdictions and any deeper levels are left
          // unchanged.
          InitializeAuthorityLicense(authority);
        }

        if (removeUnlicensedNodes)
        {
          // Collected first and removed afterwards, because this jurisdiction's children were
          // being enumerated just above.
          var unlicense = jurisdiction.Children.FindAll(authority => !authority.IsLicensed);
          DeleteUnlicensedChildren(jurisdiction, unlicense);
        }
      }

      if (removeUnlicensedNodes)
      {
        // This runs after the outer loop ends, because removing from item.Children inside that
        // foreach would throw. Jurisdictions that had no authorities from the start are removed
        // here too.
        var unlicensedChildren = item.Children.FindAll(jurisdiction => jurisdiction.Children.Count == 0);
        DeleteUnlicensedChildren(item, unlicensedChildren);
      }

      return item;
    }

    private static void DeleteUnlicensedChildren(TaxonomySelectorItem parent, List<TaxonomySelectorItem> childrenToRemove)
    {
      parent.Children.RemoveAll(childrenToRemove.Contains);
    }

    private void InitializeAuthorityLicense(TaxonomySelectorItem authority)
    {
      authority.SetIsLicensed(_licensingService.CheckAccess(authority.UniqueId));
    }
  }
}
