/*
 * Holds the current IRatDocument, the id of its selected hierarchy item and a DPM flag, and
 * switches the active segment asynchronously by Guid.
 */
using System;
using System.Threading.Tasks;
using Data;

namespace Services.Contracts.CurrentDocument
{
    public interface ICurrentDocumentService
    {
        IRatDocument CurrentDocument { get; set; }

        Guid CurrentHierarchyItemId { get; set; }
        
        bool IsDpmDocument { get; set; }

        Task SetActiveSegmentAsync (Guid segmentId);
    }
}
