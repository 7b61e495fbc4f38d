/*
 * Writes the ix:resources element: every xbrli:context, then the units, then one ix:relationship
 * for each footnote. Context children are delegated to the context child exporter and units to the
 * unit exporter. Both delegates share the same writer, so each must close every element it opens.
 * Every context is written here whether or not a tag uses it, while the unit exporter decides per
 * unit whether to write it.
 */
using Common.Extensions;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
    internal sealed class ResourcesElementExporter : IResourcesElementExporter
    {
        private readonly IContextChildElementExporter _contextChildElementExporter;
        private readonly IUnitElementExporter _unitElementExporter;

        public ResourcesElementExporter(IContextChildElementExporter contextChildElementExporter, IUnitElementExporter unitElementExporter)
        {
            Ensure.That(contextChildElementExporter, nameof(contextChildElementExporter))
                .IsNotNull();
            Ensure.That(unitElementExporter, nameof(unitElementExporter))
                .IsNotNull();

            _contextChildElementExporter = contextChildElementExporter;
            _unitElementExporter = unitElementExporter;
        }

        public void ExportInlineXbrlResourcesElement(IInlineXbrlExportingContext context)
        {
            context.Writer.StartTag("ix", "resources", context.Settings.Namespace);
            WriteInlineXbrlContextElements(context.Writer, context.Document);
            WriteInlineXbrlUnitElements(context.Writer, context.Document);
            WriteFootnoteRelationships(context.Writer, context.Settings.Namespace, context.Document);
            context.Writer.EndTag();
        }

        private void WriteInlineXbrlContextElements(IHtmlWriter writer, Data.IRatDocument document)
        {
            foreach (var context in document.Contexts)
            {
                WriteInlineXbrlContextElement(writer, document, context);
            }
        }

        private void WriteInlineXbrlContextElement(IHtmlWriter writer, Data.IRatDocument document, Data.TagContext context)
        {
            // Children follow the order xbrli:context requires: entity with any segment, then
            // period, then scenario.
            writer.StartTag("xbrli", "context", "http://www.xbrl.org/2003/instance");
            writer.AddAttribute("id", context.Id);
            _contextChildElementExporter.ExportInlineXbrlEntity(writer, document, context.EntityRef, context.SegmentContent);
            _contextChildElementExporter.ExportInlineXbrlPeriod(writer, document, context.PeriodRef);
            _contextChildElementExporter.ExportInlineXbrlScenarioContent(writer, document, context.ScenarioContent);
            writer.EndTag();
        }

        private void WriteInlineXbrlUnitElements(IHtmlWriter writer, Data.IRatDocument document)
        {
            foreach (var unit in document.Units)
            {
                // The unit exporter skips any unit that no tag refers to, so such a unit leaves
                // nothing here.
                _unitElementExporter.ExportInlineXbrlUnit(writer, document, unit);
            }
        }

        private static void WriteFootnoteRelationships(IHtmlWriter writer, string inlineXbrlNamespace, Data.IRatDocument document)
        {
            foreach (var footnote in document.XbrlFootnotes.Items) WriteFootnoteRelationship(writer, inlineXbrlNamespace, footnote);
        }

        private static void WriteFootnoteRelationship(IHtmlWriter writer, string inlineXbrlNamespace, Data.Interfaces.IXbrlFootnote footnote)
        {
            writer.StartTag("ix", "relationship", inlineXbrlNamespace);
            // Links the tagged fact to its footnote. Both ids go through ToNcName, matching the
            // footnote id written in the hidden section.
            writer.AddAttribute("fromRefs", footnote.TagId.ToNcName());
            writer.AddAttribute("toRefs", footnote.Id.ToNcName());
            writer.EndTag();
        }
    }
}
