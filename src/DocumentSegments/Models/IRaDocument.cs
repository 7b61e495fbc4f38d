/*
 * A Guid-identified document exposing its name, segment hierarchy and report-or-template kind.
 */
using System;
using Common;
using Data.DocumentSegments;

namespace DocumentSegments.Models
{
    internal interface IRaDocument: IIdentity<Guid>
    {
        string Name { get; }

        IRaSegmentHierarchy SegmentHierarchy { get; }

        DocumentType DocumentType { get; }
    }
}
