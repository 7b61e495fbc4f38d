/*
 * Exposes an ICommand that loads a taxonomy package.
 */
using System.Windows.Input;

namespace Services.Serialization.Contracts.TaxonomyLoading
{
    public interface ILoadTaxonomyPackageCommand
    {
        ICommand Command { get; }
    }
}
