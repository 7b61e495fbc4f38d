using Data.DocumentSegments;
using System;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents a factory to create RA segment content
    /// </summary>
    public interface IRaSegmentContentFactory
    {
        /// <summary>
        /// Creates an RA segment content by cloning an existing version
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        IRaSegmentContent Clone(IRaSegmentContent content);

        /// <summary>
        /// This overload gives the clone the supplied content id.
        /// </summary>
        IRaSegmentContent Clone(IRaSegmentContent segmentContent, Guid contentId);
    }
}
