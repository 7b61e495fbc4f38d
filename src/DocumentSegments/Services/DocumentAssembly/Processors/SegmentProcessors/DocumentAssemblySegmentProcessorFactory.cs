/*
 * Maps each segment type to the segment processors that apply to it. The constructor stores the
 * four injected processors and registers them into a multi-value dictionary before any lookup can
 * happen. GetSegmentProcessors then returns the processors listed under the requested type.
 */
using Common.Helpers;
using Data.DocumentSegments;
using EnsureThat;
using System.Collections.Generic;
using Microsoft.Collections.Extensions;
using System.Linq;

namespace DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors
{
    internal sealed class DocumentAssemblySegmentProcessorFactory : IDocumentAssemblySegmentProcessorFactory
    {
        private readonly IHeaderProcessor _headerProcessor;
        private readonly IFooterProcessor _footerProcessor;
        private readonly IPageNumbersProcessor _pageNumbersProcessor;
        private readonly ITableOfContentsProcessor _tableOfContentsProcessor;
        /// <summary>
        /// One key holds several processors; adding a second processor under the same type appends
        /// to that key instead of replacing the first.
        /// </summary>
        private readonly MultiValueDictionary<SegmentType, IDocumentAssemblySegmentProcessor> _processors = new MultiValueDictionary<SegmentType, IDocumentAssemblySegmentProcessor>();
        public DocumentAssemblySegmentProcessorFactory(
            IHeaderProcessor headerProcessor,
            IFooterProcessor footerProcessor,
            IPageNumbersProcessor pageNumbersProcessor,
            ITableOfContentsProcessor tableOfContentsProcessor)
        {
            Ensure.That(headerProcessor, nameof(headerProcessor)).IsNotNull();
            Ensure.That(footerProcessor, nameof(footerProcessor)).IsNotNull();
            Ensure.That(pageNumbersProcessor, nameof(pageNumbersProcessor)).IsNotNull();
            Ensure.That(tableOfContentsProcessor, nameof(tableOfContentsProcessor)).IsNotNull();

            _headerProcessor = headerProcessor;
            _footerProcessor = footerProcessor;
            _pageNumbersProcessor = pageNumbersProcessor;
            _tableOfContentsProcessor = tableOfContentsProcessor;

            // Registration must finish inside the constructor, because GetSegmentProcessors reads
            // the dictionary directly and fills nothing in on demand.
            RegisterProcessors();
        }

        private void RegisterProcessors()
        {
            // Header, footer and page-number handling apply only to Section and ContinuousSection
            // segments. Other segment types keep their own settings.
            RegisterProcessor(_headerProcessor, SegmentType.Section, SegmentType.ContinuousSection);
            RegisterProcessor(_footerProcessor, SegmentType.Section, SegmentType.ContinuousSection);
            RegisterProcessor(_pageNumbersProcessor, SegmentType.Section, SegmentType.ContinuousSection);

            // With no types given, the table-of-contents processor goes under every SegmentType
            // value, so Section and ContinuousSection end up with four processors and each other
            // type with one.
            RegisterProcessor(_tableOfContentsProcessor);
        }

        /// <summary>
        /// Expands to the full list of enum values from EnumHelper, so a newly added SegmentType
        /// member also receives this processor without any change here.
        /// </summary>
        private void RegisterProcessor<T>(T processor) where T : class, IDocumentAssemblySegmentProcessor
            => RegisterProcessor<T>(processor, EnumHelper.GetValues<SegmentType>().ToArray());

        private void RegisterProcessor<T>(T processor, params SegmentType[] segmentTypes) where T : class, IDocumentAssemblySegmentProcessor
        {
            foreach (var segmentType in segmentTypes)
                _processors.Add(segmentType, processor);
        }

        /// <summary>
        /// Every defined SegmentType has at least the table-of-contents processor, so a lookup for
        /// any defined value finds an entry.
        /// </summary>
        public IReadOnlyCollection<IDocumentAssemblySegmentProcessor> GetSegmentProcessors(SegmentType segmentType) => _processors[segmentType];
    }
}
