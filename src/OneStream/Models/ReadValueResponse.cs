/*
 * Batch read response: the cell table, empty by default, holds one amount per returned cell.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    public sealed class ReadValueResponse
    {
        public List<CellValue> CellTable { get; set; } = new List<CellValue>();
    }
}
