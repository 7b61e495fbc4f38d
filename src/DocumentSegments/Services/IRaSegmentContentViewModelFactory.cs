/*
 * Creates the content view model for a segment given its Guid.
 */
using System;
using DocumentSegments.ViewModels;

namespace DocumentSegments.Services
{
    internal interface IRaSegmentContentViewModelFactory
    {
        IRaSegmentContentViewModel CreateSegmentContentViewModel(Guid segmentId);
    }
}
