/*
 * Buffer read response: member-script and value rows, with the table empty by default.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    public sealed class DataCellsRetrievalResponse
    {
        public List<BufferValue> Table { get; set; } = new List<BufferValue>();
    }
}
