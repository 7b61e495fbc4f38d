/*
 * Reports the codes of tables in a document that are not empty.
 */
using System.Collections.Generic;
using Data;

namespace FixedFormatTables.Contracts
{
    public interface ITableRetrieverService
    {
        IReadOnlyCollection<string> GetNonEmptyTableCodes(IRatDocument document);
    }
}
