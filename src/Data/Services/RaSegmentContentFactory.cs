/*
 * Copies segment content: the document factory clones the content's document, and the clone is
 * wrapped in a new RaSegmentContent under the original segment id or a supplied one. Any failure
 * is logged and rethrown as InvalidOperationException.
 */
using Common.Extensions;
using Data.DocumentSegments;
using Data.Interfaces;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Prism.Logging;
using System;

namespace Data.Services
{
	internal class RaSegmentContentFactory : IRaSegmentContentFactory
	{
		public RaSegmentContentFactory(IDocumentFactory documentFactory, ILoggerFacade logger)
		{
			Ensure.That(documentFactory, "documentFactory").IsNotNull();
			Ensure.That(logger, "logger").IsNotNull();

			_documentFactory = documentFactory;
			_logger = logger;
		}

		public IRaSegmentContent Clone(IRaSegmentContent segmentContent)
		{
			// Reusing SegmentId gives the copy the same id as its source.
			return Clone(segmentContent, segmentContent.SegmentId);
		}

		public IRaSegmentContent Clone(IRaSegmentContent segmentContent, Guid contentId)
		{
			try
			{
				Document document = _documentFactory.CloneDocument(segmentContent.NewContent);

				return new RaSegmentContent(contentId, document);
			}
			catch (Exception e)
			{
				_logger.Error(string.Format("An exception during cloning of RaSegmentContent: {0}", e));
				// The full exception text, stack trace included, appears only in the log; callers
				// get this fixed message.
				throw new InvalidOperationException("Exception thrown during RaSegmentContentFactory.CloneNew().");
			}
		}


		private readonly IDocumentFactory _documentFactory;
		private readonly ILoggerFacade _logger;
	}
}
