using System;

namespace Data
{
    [Flags]
    public enum CellBorders
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8
    }
}
