/*
 * Asynchronously applies an adaptor to a table for a given taxonomy node.
 */
using System.Threading.Tasks;

using GalveRia.AutoMapAdaptors;
using Data.Interfaces;
using TaxonomyData;

namespace GalveRia;

public interface IAdaptorLinkManager
{
    Task ApplyAdaptorToTableAsync(ITableEditor table, TaxonomyNodeSlim node);
}
