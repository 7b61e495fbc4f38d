/*
 * Reads string values over a connection for one data object or for a collection of them.
 */
using System.Collections.Generic;
using Data;

namespace OneStream.Models
{
    public interface ICellReader
    {
        string ReadValue(OneStreamDataConnection connection, IGenericDataObject dataObject);

        IReadOnlyList<string> ReadValues(OneStreamDataConnection connection,
            IReadOnlyCollection<IGenericDataObject> dataObjects);
    }
}
