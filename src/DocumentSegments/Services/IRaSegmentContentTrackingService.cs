/*
 * Attaches tags and content to the segments under a hierarchy root view model, or content to a
 * single segment item view model.
 */
using Data.DocumentSegments;

using DocumentSegments.ViewModels;

using EnsureThat;

using static Data.DocumentSegments.SegmentType;

using SVF = SuccincT.Functional.SuccinctFunctionalHelpers;

namespace DocumentSegments.Services
{
    internal interface IRaSegmentContentTrackingService
    {
        void AttachTagsToSegments(IRaSegmentHierarchyRootViewModel rootViewModel);

        void AttachContentToSegments(IRaSegmentHierarchyRootViewModel rootViewModel);

        void AttachContentToSegment(IRaSegmentItemViewModel segment);
    }
}
