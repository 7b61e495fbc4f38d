/*
 * Two kinds of reference data, each with a fixed English description.
 */
using System.ComponentModel;

namespace Bookmarks.Enums
{
    internal enum ReferenceData
    {
        [Description("Text")]
        Text,
        [Description("Page Number")]
        PageNumber
    }
}
