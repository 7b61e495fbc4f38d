/*
 * Declares four empty interfaces over IFileProvider, so each kind of taxonomy file provider has
 * its own distinct type.
 */
namespace Services.Serialization.TaxonomyLoading
{
    internal interface IDatFileProvider : IFileProvider
    {
    }

    internal interface ILocalTaxFileProvider : IFileProvider
    {
    }

    internal interface IUserTaxFileProvider : IFileProvider
    {
    }

    internal interface ILatestVersionTaxFileProvider : IFileProvider
    {
    }
}
