/*
 * A mutable cell position (X, Y, Z) with a code and a blocked flag; Clone makes a new instance
 * carrying all five values.
 */
using System;

namespace Data
{
    public class TableCellDefinition : ICloneable
    {
        public bool IsBlocked { get; set; }
        public int X { get; set; }

        public int Y { get; set; }

        public int Z { get; set; }

        public string CellCode { get; set; }

        public TableCellDefinition()
        {
        }
        public object Clone()
        {
            return new TableCellDefinition
            {
                IsBlocked = IsBlocked,
                CellCode = CellCode,
                X = X,
                Y = Y,
                Z = Z
            };
        }
    }
}
