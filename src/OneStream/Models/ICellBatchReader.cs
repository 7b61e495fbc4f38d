/*
 * Reads values for a batch of data objects over one connection, as strings.
 */
using System.Collections.Generic;
using Data;

namespace OneStream.Models
{
    public interface ICellBatchReader
    {
        IReadOnlyList<string> RetrieveDataCells(OneStreamDataConnection connection,
            IReadOnlyCollection<IGenericDataObject> dataObjects);
    }
}
