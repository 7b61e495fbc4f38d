/*
 * Asynchronously applies an SQL data adaptor over one connection to a batch of table editors;
 * callers await the returned Task.
 */
using DataAdaptors.Common.Contracts;
using Data.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Contracts
{
    public interface ISqlLinkManager
    {
        Task ApplySqlAdaptorToTablesAsync(IEnumerable<ITableEditor> tables, IGenericDataConnection sqlConnection);
    }
}
