/*
 * Immutable outcome for one taxonomy of a registered package: the register result, the taxonomy
 * name and a comment. These are listed by the result dialog.
 */
using Services.Serialization.Contracts.TaxonomyLoading;

namespace Services.Serialization.TaxonomyLoading
{
    public sealed class LoadTaxonomyPackageResult
    {
        public LoadTaxonomyPackageResult(TaxonomyRegisterResult result, string taxonomyName, string comment)
        {
            Result = result;
            TaxonomyName = taxonomyName;
            Comment = comment;
        }

        public TaxonomyRegisterResult Result { get; }
        public string TaxonomyName { get; }
        public string Comment { get; }
    }
}
