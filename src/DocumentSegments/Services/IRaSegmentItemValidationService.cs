/*
 * Validates a segment item in a document, either against a given parent container or on its own,
 * returning a validation result.
 */
using System;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Services.Models;

namespace DocumentSegments.Services
{
    internal interface IRaSegmentItemValidationService
    {
        SegmentItemValidationResult Validate(Guid documentId, IRaSegmentItemContainer parent, IRaSegmentItem segmentItem);

        SegmentItemValidationResult Validate(Guid documentId, IRaSegmentItem segmentItem);
    }
}
