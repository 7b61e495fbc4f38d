/*
 * Dialog view model holding per-taxonomy load results. HasChanges is true when any result is Added
 * or Updated, and false for an empty collection. It decides whether the configuration is reloaded.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Interaction;
using Services.Serialization.Contracts.TaxonomyLoading;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class LoadTaxonomyPackageResultViewModel : NotificationDialogViewModelBase
    {
        public LoadTaxonomyPackageResultViewModel(IReadOnlyCollection<LoadTaxonomyPackageResult> results)
        {
            Results = results;
        }

        public IReadOnlyCollection<LoadTaxonomyPackageResult> Results { get; }

        public bool HasChanges => Results.Any(r => r.Result == TaxonomyRegisterResult.Added || r.Result == TaxonomyRegisterResult.Updated);
    }
}
