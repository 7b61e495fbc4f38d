using System.Threading.Tasks;

using GalveRia.AutoMapAdaptors;
using GalveRia.Data.Interfaces;
using GalveRia.TaxonomyData;

namespace GalveRia;

public interface IAdaptorLinkManager
{
    Task ApplyAdaptorToTableAsync(ITableEditor table, TaxonomyNodeSlim node);
}
