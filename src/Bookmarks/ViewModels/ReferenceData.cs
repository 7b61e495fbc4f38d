/*
 * What an inserted reference shows; each Description gives its display label.
 */
using System.ComponentModel;

namespace Bookmarks.ViewModels
{
    internal enum ReferenceData
    {
        [Description("Text")]
        Text,
        [Description("Page Number")]
        PageNumber
    }
}
