/*
 * Writes the opening markup of inline XBRL fact elements in the ix namespace and later closes it
 * around the fact's value, with subclasses supplying the element name, extra attributes and the
 * value. StartExportingTags records the first tag's data object, span styles and hidden flag, then
 * opens one element per tag, overridden tags first. EndExportingTags writes the value from that
 * first tag's data, ends every open element and resets WereStartTagsAlreadyExported. When a fact
 * continues elsewhere, _continuousTagIdByTagId holds the id its next ix:continuation must carry,
 * and the StartExportingContinuousTagParts overloads open those continuation elements and roll the
 * ids forward. Nothing here clears that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using DataInterfaces = Data;
using Common;
using Common.Constants;
using SuccincT.Options;
using static Common.Extensions.EnumerableExtensions;
using static Common.Extensions.OptionExtensions;
using static Common.Extensions.StringExtensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters
{
    internal abstract class TagAnchorExporter : ITagAnchorExporter
    {
        private const string ContinuationAttributeName = "continuedAt";

        private readonly DataInterfaces.IRatDocument _document;

        /// <summary>
        /// Maps a tag id to the id that the next continuation of that tag must use; set when a
        /// start element gets continuedAt and replaced each time a continuation itself points
        /// further on.
        /// </summary>
        private readonly IDictionary<string, string> _continuousTagIdByTagId =
            new Dictionary<string, string>();

        /// <summary>
        /// Set, together with _dataObject, by StartExportingTags; WriteSpanHtmlTag and
        /// EndExportingTags read both, so they must follow at least one non-empty
        /// StartExportingTags call.
        /// </summary>
        private TagSpanStyleContainer _spanStyleContainer;

        private DataInterfaces.IGenericDataObject _dataObject;

        protected readonly HtmlFragmentWriter Writer;
        protected readonly IInlineXbrlExportingContext Context;
        protected bool IsHiddenTag = false;

        protected TagAnchorExporter(IInlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _document = context.Document;
            Writer = new HtmlFragmentWriter(context.Writer);
            Context = context;
            Namespace = context.Settings.Namespace;
        }

        public bool WereStartTagsAlreadyExported { get; private set; }

        public void StartExportingTags(IEnumerable<DataInterfaces.IXbrlTag> tags,
                                       TagSpanStyleContainer spanStyleContainer,
                                       bool areContinuousTags = false)
        {
            // Materialised once so the tags can be checked, read for the first element and
            // filtered twice without re-enumerating the source; an empty list returns before any
            // state or output changes.
            var tagList = tags.ToList();
            if (!tagList.Any())
                return;

            var firstTag = tagList.First();
            InitializeFromFirstTag(firstTag, spanStyleContainer);
            WritePrefix(firstTag);
            WriteAllTags(tagList, areContinuousTags);
            WereStartTagsAlreadyExported = true;
        }

        /// <summary>
        /// Stores each given continuation id before writing, overwriting any existing entry, so
        /// parts can be resumed from pairs returned earlier by GetTagIdsWithContinuousTagIds.
        /// </summary>
        public void StartExportingContinuousTagParts(IEnumerable<(string TagId, string ContinuousTagId)> tagIdsWithContinuousTagIds,
                                                     bool areContinuousTags)
        {
            foreach (var (tagId, continuousTagId) in tagIdsWithContinuousTagIds)
            {
                _continuousTagIdByTagId[tagId] = continuousTagId;
                WriteContinuousTagPart(tagId, areContinuousTags);
            }
            WereStartTagsAlreadyExported = true;
        }

        /// <summary>
        /// Relies on ids already in the map; a tag id without an entry makes WriteContinuousTagPart
        /// throw KeyNotFoundException.
        /// </summary>
        public void StartExportingContinuousTagParts(IEnumerable<(string TagId, bool IsContinuousTag)> tagIdsWithIsContinuousTags)
        {
            foreach (var (tagId, isContinuousTag) in tagIdsWithIsContinuousTags)
            {
                WriteContinuousTagPart(tagId, isContinuousTag);
            }
            WereStartTagsAlreadyExported = true;
        }

        public void StartExportingContinuousTagParts(bool areContinuousTags)
        {
            // Keys are copied first because WriteContinuousTagPart may replace values in the map
            // during the loop.
            foreach (var tagId in _continuousTagIdByTagId.Keys.ToList())
            {
                WriteContinuousTagPart(tagId, areContinuousTags);
            }
            WereStartTagsAlreadyExported = true;
        }

        public void EndExportingTags()
        {
            // The value comes from the first tag's data object only and is written after all start
            // elements, so every tag opened by StartExportingTags wraps the same value.
            WriteValue(_dataObject);
            Writer.EndAllHtmlTags();
            WritePostfix();

            WereStartTagsAlreadyExported = false;
        }

        public IReadOnlyCollection<(string TagId, string ContinuousTagId)> GetTagIdsWithContinuousTagIds()
        {
            return _continuousTagIdByTagId
                .Select(p => (p.Key, p.Value))
                .ToReadOnly();
        }

        protected string Namespace { get; }

        protected abstract string Name { get; }

        protected abstract void WriteAttributes(DataInterfaces.IXbrlTag tag);

        protected abstract void WriteValue(DataInterfaces.IGenericDataObject dataObject);

        protected virtual Option<string> TryGetSpanValue(DataInterfaces.IGenericDataObject dataObject)
        {
            return Option<string>.None();
        }

        /// <summary>
        /// Date-typed facts use the formatted XBRL value, and all others use the raw value.
        /// </summary>
        protected virtual string GetValue(DataInterfaces.IXbrlTag tag)
        {
            return XbrliItemTypeNames.IsDateType(tag.Data.Type)
                ? tag.Data.FormattedXbrlValue
                : tag.Data.Value;
        }

        protected virtual void WritePrefix(DataInterfaces.IXbrlTag tag)
        {
        }

        protected virtual void WritePostfix()
        {
        }

        private void InitializeFromFirstTag(DataInterfaces.IXbrlTag firstTag,
                                            TagSpanStyleContainer spanStyleContainer)
        {
            _spanStyleContainer = spanStyleContainer;
            _dataObject = firstTag.Data;
            IsHiddenTag = firstTag.IsHidden;
        }

        private void WriteAllTags(IReadOnlyCollection<DataInterfaces.IXbrlTag> tags, bool areContinuousTags)
        {
            // Overridden tags are opened before the rest, and within each group the input order is
            // kept.
            WriteTags(tags.Where(t => t.IsOverridden), areContinuousTags);
            WriteTags(tags.Where(t => !t.IsOverridden), areContinuousTags);
        }

        private void WriteTags(IEnumerable<DataInterfaces.IXbrlTag> tags, bool areContinuousTags)
        {
            foreach (var tag in tags)
            {
                // For continuous tags, each tag gets a fresh NCName id built from a new GUID and
                // recorded in the map; Add throws ArgumentException if the tag id is already
                // there, for example from an earlier export on the same exporter.
                var continuousTagId = areContinuousTags ? CreateId() : null;
                if (continuousTagId != null)
                    _continuousTagIdByTagId.Add(tag.Id, continuousTagId);

                WriteTag(tag, continuousTagId);
            }
        }

        private static string CreateId() => Guid.NewGuid().ToString().ToNcName();

        private void WriteTag(DataInterfaces.IXbrlTag tag, string continuousTagId)
        {
            WriteTagStart(tag, continuousTagId);

            // An overridden tag gets a hidden span holding its value plus an open ix:exclude, so
            // the displayed content that follows is excluded from the fact value.
            if (!tag.IsOverridden)
                return;

            WriteOverridenTagStart(tag);
        }

        private void WriteTagStart(DataInterfaces.IXbrlTag tag, string continuousTagId)
        {
            WriteTagStart();
            WriteCoreAttributes(tag, continuousTagId);
            WriteAttributes(tag);
            WriteCustomAttributes(tag);
            WriteTupleAttributes(tag);
        }

        private void WriteTagStart()
        {
            Writer.StartHtmlTag("ix", Name, Namespace);
        }

        private void WriteCoreAttributes(DataInterfaces.IXbrlTag tag,
                                         string continuousTagId)
        {
            WriteTagIdIfUseInFootnotesRelationship(tag);
            Writer.AddAttribute("name", tag.ElementName);
            Writer.AddAttribute("contextRef", tag.ContextRef);
            WriteContinuousTagIdIfNeeded(continuousTagId);
        }

        private void WriteTagIdIfUseInFootnotesRelationship(DataInterfaces.IXbrlFact tag)
        {
            // The id attribute is written only when the fact has a footnote id, using the tag id
            // converted to an NCName.
            tag.FootnoteId
               .Match()
               .Some().Do(_ => Writer.AddAttribute("id", tag.Id.ToNcName()))
               .IgnoreElse()
               .Exec();
        }

        private void WriteContinuousTagIdIfNeeded(string continuousTagId)
        {
            if (string.IsNullOrWhiteSpace(continuousTagId))
                return;

            Writer.AddAttribute(ContinuationAttributeName, continuousTagId);
        }

        private void WriteCustomAttributes(DataInterfaces.IXbrlTag tag)
        {
            foreach (var kvp in tag.CustomAttributes)
            {
                Writer.AddAttribute(kvp.Key, kvp.Value);
            }
        }

        private void WriteTupleAttributes(DataInterfaces.IXbrlTag tag)
        {
            // Tuple reference and order are written together, and only when TupleRef has non-blank
            // text.
            if (string.IsNullOrWhiteSpace(tag.TupleRef))
                return;

            Writer.AddAttribute("tupleRef", tag.TupleRef.ToNcName());
            Writer.AddAttribute("order", tag.TupleOrder.ToString());
        }

        private void WriteOverridenTagStart(DataInterfaces.IXbrlTag tag)
        {
            var value = GetValue(tag);

            // An empty value writes no hidden span, but ix:exclude is still opened.
            if (!string.IsNullOrEmpty(value))
                WriteValueInHiddenDiv(value);

            WriteExcludeTagStart();
        }

        private void WriteExcludeTagStart()
        {
            Writer.StartHtmlTag("ix", "exclude", Namespace);
        }

        private void WriteValueInHiddenDiv(string value)
        {
            StartHiddenSpan();
            Writer.WriteValue(value);
            CloseHiddenSpan();
        }

        private void StartHiddenSpan()
        {
            Writer.StartHtmlTag("span");
            Writer.AddAttribute("style", "display:none;");
        }

        private void CloseHiddenSpan()
        {
            Writer.EndHtmlTag();
        }

        protected void WriteSpanHtmlTag(HtmlFragmentWriter writer)
        {
            writer.StartHtmlTag("span");
            WriteSpanClass(writer);
        }

        private void WriteSpanClass(HtmlFragmentWriter writer)
        {
            _spanStyleContainer.ClassName
                               .MatchExec(cn => writer.AddAttribute("class", cn));

            // The style attribute needs all three: a span value from the subclass, a style
            // container and a style function. When the context is the concrete
            // InlineXbrlExportingContext, a SpanBox for the value is also offered to it for the
            // current row.
            if (TryGetSpanValue(_dataObject).Match(out var value)
                && _spanStyleContainer.StyleContainer.Match(out var styleContainer)
                && _spanStyleContainer.GetStyle.Match(out var getStyle))
            {
                var exportingContext = Context as InlineXbrlExportingContext;
                exportingContext?.AddCurrentRowBoxIfNeeded(() => new SpanBox(value, styleContainer));
                writer.AddAttribute("style", getStyle(styleContainer, value));
            }
        }

        private void WriteContinuousTagPart(string tagId, bool isContinuousTag)
        {
            Writer.StartHtmlTag("ix", "continuation", Namespace);
            // The continuation takes the id stored for the tag. When the tag continues further, a
            // fresh id is generated, stored for the next part and written as continuedAt;
            // otherwise the stored id stays unchanged.
            Writer.AddAttribute("id", _continuousTagIdByTagId[tagId]);

            if (isContinuousTag)
            {
                var continuousTagId = CreateId();
                _continuousTagIdByTagId[tagId] = continuousTagId;
                Writer.AddAttribute(ContinuationAttributeName, continuousTagId);
            }
            
            // Overridden tags exclude their continuation content too, matching what
            // WriteOverridenTagStart does for the start element.
            if (GetTag(tagId).IsOverridden)
                WriteExcludeTagStart();
        }

        private DataInterfaces.IXbrlTag GetTag(string tagId) => _document.XbrlTags.Find(tagId);
    }
}
