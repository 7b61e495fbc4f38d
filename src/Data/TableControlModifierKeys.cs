/*
 * Flags: Append is 1 and SelectBlock is 2, so both together give 3.
 */
using System;

namespace Data
{
    [Flags]
    public enum TableControlModifierKeys : byte
    {
        None = 0,

        SelectBlock = 2,

        Append = 1
    }
}
