namespace DocumentSegments.Services.Content.DuplicationHandlers
{
    using DocumentSegments.Services.Content.DuplicationHandlers.Interfaces;
    using EnsureThat;
    using Data.Interfaces;
    using System;

    /// <summary>
    /// Represents anchors duplication handler for RA folder.
    /// </summary>
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.AnchorsDuplicationHandlerBase" />
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaFolderContentDuplicationHandler" />
    /// <seealso cref="DocumentSegments.Services.Content.DuplicationHandlers.Interfaces.IRaSegmentItemContentDuplicationHandler" />
    internal sealed class RaFolderAnchorsDuplicationHandler : AnchorsDuplicationHandlerBase,
        IRaFolderContentDuplicationHandler
    {
        /// <summary>
        /// Initializes new instance of <see cref="RaFolderAnchorsDuplicationHandler"/>.
        /// </summary>
        /// <param name="tagAnchorFactory">The tag anchor factory.</param>
        /// <exception cref="ArgumentNullException"><paramref name="tagAnchorFactory"/> is <c>null</c>.</exception>
        public RaFolderAnchorsDuplicationHandler(ITagAnchorFactory tagAnchorFactory)
            : base(tagAnchorFactory)
        {
        }
    }
}
