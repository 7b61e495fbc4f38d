/*
 * Data for one bookmark or note found in a document: its identity, display and stored names, kind,
 * hidden flag, order, and owning segment.
 */
using System;
using Bookmarks.Contracts;

namespace Bookmarks.Models
{
    internal interface IReference
    {
        Guid Id { get; set; }

        string Name { get; set; }

        string OriginalName { get; set; }

        ReferenceType Type { get; set; }

        bool IsHidden { get; set; }

        int BookmarkPosition { get; set; }

        int SegmentPosition { get; set; }

        string SegmentName { get; set; }

        Guid SegmentId { get; set; }
    }
}
