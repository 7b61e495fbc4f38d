/*
 * Save step that synchronizes the document's text tags with the new content of its current
 * segment.
 */
using Common;
using EnsureThat;
using Services.Tagging;

namespace DocumentManagement.SaveFile.Services.SaveFileProcessors
{
    internal sealed class TextTagValuesSynchronizationProcessor : SaveFileProcessorBase
    {
        #region Fields

        private readonly ISegmentTagsSynchronizationService _segmentTagsSynchronizationService;
        private readonly IContext _context;

        #endregion

        #region Constructors

        public TextTagValuesSynchronizationProcessor(ISegmentTagsSynchronizationService segmentTagsSynchronizationService, IContext context)
        {
            Ensure.That(segmentTagsSynchronizationService, nameof(segmentTagsSynchronizationService)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _segmentTagsSynchronizationService = segmentTagsSynchronizationService;
            _context = context;
        }

        #endregion

        protected override void ProcessImpl(SaveFileProcessorParams @params)
        {
            // Run through the context's Invoke rather than directly on the background task that
            // SaveFileService uses for the processors. CurrentSegment is read inside the lambda,
            // so the content used is whatever it holds when the invoked call runs.
            _context.Invoke(() =>
                _segmentTagsSynchronizationService.SynchronizeTextTags(@params.Document, @params.Document.CurrentSegment.NewContent));
        }
    }
}
