/*
 * Exposes the current document and sets the current content segment and hierarchy item by Guid.
 */
using System;
using DocumentSegments.Models;

namespace DocumentSegments.Services
{
    internal interface IRaCurrentDocumentService
    {
        IRaDocument CurrentDocument { get; }

        void SetCurrentContent(Guid segmentId);

        void SetCurrentHierarchyItemId(Guid currentHierarchyItemId);
    }
}
