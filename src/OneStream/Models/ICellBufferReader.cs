/*
 * Reads string values for many data objects over one connection, with a RequestHypercube passed
 * alongside.
 */
using System.Collections.Generic;
using Data;
using OneStream.Services;

namespace OneStream.Models
{
    public interface ICellBufferReader
    {
        IReadOnlyList<string> RetrieveDataCells(OneStreamDataConnection connection, RequestHypercube hypercube,
            IReadOnlyCollection<IGenericDataObject> dataObjects);
    }
}
