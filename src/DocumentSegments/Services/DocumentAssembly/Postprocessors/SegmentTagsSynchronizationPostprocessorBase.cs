/*
 * Abstract base for postprocessors that are built with a segment-tag synchronization service. The
 * constructor rejects a null service and keeps it in a private field. Initialize returns the base
 * class result unchanged.
 */
using Common.Helpers;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using Data.Services;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Services.Application.Contracts;
using Services.Contracts;
using Tagging.Contracts;
using Services;
using Services.Tagging;
using Table = DevExpress.XtraRichEdit.API.Native.Table;
using TableCell = DevExpress.XtraRichEdit.API.Native.TableCell;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal abstract class SegmentTagsSynchronizationPostprocessorBase : DocumentAssemblyPostprocessorBase
    {
        private readonly ISegmentTagsSynchronizationService _segmentTagsSynchronizationService;

        protected SegmentTagsSynchronizationPostprocessorBase(
            ISegmentTagsSynchronizationService segmentTagsSynchronizationService)
        {
            Ensure.That(segmentTagsSynchronizationService, nameof(segmentTagsSynchronizationService)).IsNotNull();
            _segmentTagsSynchronizationService = segmentTagsSynchronizationService;
        }

        protected override IRaSegmentContent Initialize(Document content, IRatDocument sourceDocument)
        {
            return base.Initialize(content, sourceDocument);
        }

        /// <summary>
        /// The empty override replaces the base Finalize step for every derived postprocessor, so
        /// nothing runs after processing unless a subclass overrides this again.
        /// </summary>
        protected override void Finalize(IRaSegmentContent segmentContent, IRatDocument sourceDocument)
        {
        }
    }
}
