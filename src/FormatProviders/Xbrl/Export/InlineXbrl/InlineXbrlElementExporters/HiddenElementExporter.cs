/*
 * Writes the ix:hidden section of an inline XBRL document: footnotes, then hidden tags, then
 * tuples, all inside one ix:hidden element in the namespace taken from the export settings. The
 * section is skipped when there are no hidden tags, tuples or footnotes. Footnotes and tuples are
 * written directly. Each hidden tag instead goes through a tag anchor exporter that the injected
 * factory picks for the tag's data type and the current context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using FormatProviders.Xbrl.Export.InlineXbrl.TagAnchorExporters;
using FormatProviders.Xbrl.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
    internal sealed class HiddenElementExporter : IHiddenElementExporter
    {
        /// <summary>
        /// Called once per hidden tag, so each tag gets its own exporter chosen by its data type.
        /// </summary>
        private readonly Func<Data.Enums.DataType, IInlineXbrlExportingContext, ITagAnchorExporter> _tagAnchorExporterFactory;

        public HiddenElementExporter(Func<Data.Enums.DataType, IInlineXbrlExportingContext, ITagAnchorExporter> tagAnchorExporterFactory)
        {
            Ensure.That(tagAnchorExporterFactory, nameof(tagAnchorExporterFactory))
                .IsNotNull();

            _tagAnchorExporterFactory = tagAnchorExporterFactory;
        }

        public void ExportInlineXbrlHiddenElements(IInlineXbrlExportingContext context)
        {
            var hiddenTags = context.Document.XbrlTags.GetHiddenTags();

            // All three must be empty to skip; if any one is present, the wrapper is written even
            // when the other two are empty.
            if (!hiddenTags.Any() && context.Document.XbrlTuples.IsEmpty && context.Document.XbrlFootnotes.IsEmpty) return;

            var inlineXbrlNamespace = context.Settings.Namespace;

            context.Writer.StartTag("ix", "hidden", inlineXbrlNamespace);
            ExportFootnotes(context.Writer, inlineXbrlNamespace, context.Document, context.Settings.LanguageCode);
            ExportHiddenTags(context, hiddenTags);
            ExportTuples(context.Writer, inlineXbrlNamespace, context.Document);
            context.Writer.EndTag();
        }

        private static void ExportFootnotes(IHtmlWriter writer, string inlineXbrlNamespace, Data.IRatDocument document, string language)
        {
            foreach (var footnote in document.XbrlFootnotes.Items) ExportFootnote(writer, inlineXbrlNamespace, footnote, language);
        }

        private static void ExportFootnote(IHtmlWriter writer, string inlineXbrlNamespace, Data.Interfaces.IXbrlFootnote footnote, string language)
        {
            writer.StartTag("ix", "footnote", inlineXbrlNamespace);
            // The id goes through ToNcName, as does the toRefs written for the same footnote in
            // the resources section, so the two line up.
            writer.AddAttribute("id", footnote.Id.ToNcName());
            writer.AddXmlAttribute("lang", language);
            // Content passes through WriteValue, so it is escaped as text and scanned for a
            // prefix.
            writer.WriteValue(footnote.Content);
            writer.EndTag();
        }

        private void ExportHiddenTags(IInlineXbrlExportingContext context, IEnumerable<Data.IXbrlTag> tags)
        {
            foreach (var tag in tags)
            {
                ExportHiddenTag(context, tag);
            }
        }

        private void ExportHiddenTag(IInlineXbrlExportingContext context, Data.IXbrlTag tag)
        {
            ITagAnchorExporter tagExporter = _tagAnchorExporterFactory(tag.DataType, context);
            // Passes a single-item sequence with an empty style container. StartExportingTags and
            // EndExportingTags are called as a pair so the tag is closed.
            tagExporter.StartExportingTags(tag.Yield(), TagSpanStyleContainer.Empty, false);
            tagExporter.EndExportingTags();
        }

        private static void ExportTuples(IHtmlWriter writer, string inlineXbrlNamespace, Data.IRatDocument document)
        {
            foreach (var tuple in document.XbrlTuples.Items)
            {
                ExportTuple(writer, inlineXbrlNamespace, tuple);
            }
        }

        private static void ExportTuple(IHtmlWriter writer, string inlineXbrlNamespace, Data.Interfaces.IXbrlTuple tuple)
        {
            writer.StartTag("ix", "tuple", inlineXbrlNamespace);
            writer.AddAttribute("tupleID", tuple.Id.ToNcName());
            writer.AddAttribute("name", tuple.ElementName);
            WriteTupleRelationshipAttributes(writer, tuple);
            writer.EndTag();
        }

        private static void WriteTupleRelationshipAttributes(IHtmlWriter writer, Data.Interfaces.IXbrlDisplayItem tuple)
        {
            // A tuple with a blank TupleRef gets neither tupleRef nor order.
            if (string.IsNullOrWhiteSpace(tuple.TupleRef)) return;
            writer.AddAttribute("tupleRef", tuple.TupleRef.ToNcName());
            // Invariant culture keeps the order number free of culture-specific formatting.
            writer.AddAttribute("order", tuple.TupleOrder.ToString(CultureInfo.InvariantCulture));
        }
    }
}
