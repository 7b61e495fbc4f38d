/*
 * Builds a taxonomy selector tree from all taxonomies or only licensed ones, optionally limited to
 * DPM taxonomies.
 */
using Data;
using System.Diagnostics.CodeAnalysis;
using SuccincT.Functional;

namespace Services.Contracts.TaxonomyLicensing
{
    public interface ITaxonomyLicensingService
    {

        TaxonomySelectorItem InitializeAllTaxonomies(bool dpmOnly);

        TaxonomySelectorItem InitializeLicensedTaxonomies(bool dpmOnly);
    }
}
