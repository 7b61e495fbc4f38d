/*
 * Writes the ix:references element: an optional lang attribute, then one link schemaRef for each
 * taxonomy the document references. Each href is the author settings' extension schema reference
 * when one exists for the given package file name base and year. Otherwise it is the taxonomy's
 * own schema reference.
 */
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;
using FormatProviders.Xbrl.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.InlineXbrlElementExporters
{
    internal sealed class ReferencesElementExporter : IReferencesElementExporter
    {
        public void ExportInlineXbrlReferencesElement(IInlineXbrlExportingContext context, string extensionPackageFileNameBase)
        {
            context.Writer.StartTag("ix", "references", context.Settings.Namespace);
            WriteReferencesTagAttributes(context);
            ExportTaxonomyReferences(context.Writer, context.Document, extensionPackageFileNameBase, context.Settings.Year);
            context.Writer.EndTag();
        }

        private static void WriteReferencesTagAttributes(IInlineXbrlExportingContext context)
        {
            // The lang attribute is added only when the settings ask for it.
            if (!context.Settings.ShouldAddLanguageAttributeToRoot) return;
            context.Writer.AddXmlAttribute("lang", context.Settings.LanguageCode);
        }

        private static void ExportTaxonomyReferences(IHtmlWriter writer, Data.IRatDocument document, string extensionPackageFileNameBase, string year)
        {
            foreach (var taxonomy in document.TaxonomyReferences.GetAllTaxonomies())
            {
                ExportTaxonomyReference(writer, taxonomy, document.AuthorSettings, extensionPackageFileNameBase, year);
            }
        }

        private static void ExportTaxonomyReference(IHtmlWriter writer, Data.Interfaces.ITaxonomyIdentifier taxonomy, Data.IAuthorSettings authorSettings, string extensionPackageFileNameBase, string year)
        {
            // The extension lookup does not depend on the taxonomy, so when it succeeds every
            // schemaRef gets the same href.
            var schemaRef = authorSettings.TryGetTaxonomyExtensionSchemaRef(extensionPackageFileNameBase, year, out var extensionSchemaRef) ? extensionSchemaRef : taxonomy.SchemaReference;

            writer.StartTag("schemaRef", "http://www.xbrl.org/2003/linkbase");
            // Both attributes go in the xlink namespace. The writer records the "xlink" prefix,
            // while an href starting with "http" adds nothing.
            writer.AddAttribute("xlink", "href", "http://www.w3.org/1999/xlink", schemaRef);
            writer.AddAttribute("xlink", "type", "http://www.w3.org/1999/xlink", "simple");
            writer.EndTag();
        }
    }
}
