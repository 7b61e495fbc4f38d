/*
 * Holds one mapped value tied to a mapping column by that column's id, and has an id of its own.
 */
using System;

namespace Data
{
    public class DataEntry : ICloneable
    {
        public DataEntry(MappingColumn column)
        {
            // Each entry built from a column gets a new GUID string as its id.
            UniqueId = Guid.NewGuid().ToString();
            ColumnId = column.UniqueId;
        }

        public DataEntry(string uniqueId, string columnId, string mappedValue)
        {
            UniqueId = uniqueId;
            ColumnId = columnId;
            MappedValue = mappedValue;
        }

        public string UniqueId { get; set; } = string.Empty;

        public string ColumnId { get; set; } = string.Empty;

        public string MappedValue { get; set; } = string.Empty;

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone keeps the same UniqueId as the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
