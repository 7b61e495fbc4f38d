/*
 * Writes the style element for the legacy export from a LegacyCssClassesRepository. It emits fixed
 * list margins, then one rule per stored class, then counter-based numbering rules for each
 * recorded list style type. An empty repository yields an empty string instead of an element.
 */
using System.IO;
using System.Linq;
using EnsureThat;
using Common.Extensions;
using System.Xml;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	/// <summary>
	/// Represents the exporter for all CSS classes that need to be declared in a DOCX document.
	/// </summary>
	internal sealed class LegacyDocumentStyleExporter : ILegacyDocumentStyleExporter
	{
		/// <summary>
		/// 	<see cref="ILegacyDocumentStyleExporter.ExportDocumentStyles(LegacyCssClassesRepository)"/>
		/// </summary>
		public string ExportDocumentStyles(LegacyCssClassesRepository cssClassesRepository)
		{
			Ensure.That(cssClassesRepository, "cssClassesRepository").IsNotNull();

			// IsEmpty is true only when there are no class definitions and no list style types, so
			// a single entry of either kind produces the full element, including the ol and ul
			// defaults.
			if (cssClassesRepository.IsEmpty)
			{
				return string.Empty;
			}

			using (var memoryStream = new MemoryStream())
			{
				var writer = XmlWriter.Create(memoryStream, new XmlWriterSettings() { OmitXmlDeclaration = true });

				writer.WriteStartElement("style");
				writer.WriteAttributeString("type", "text/css");

				ExportCssStyles(writer, cssClassesRepository);

				writer.WriteEndElement();
				writer.Flush();

				return memoryStream.ReadAllText();
			}
		}

		private static void ExportCssStyles(XmlWriter writer, LegacyCssClassesRepository cssClassesRepository)
		{
			ExportDefaultStyles(writer);
			ExportCssClasses(writer, cssClassesRepository);
			ExportListItemSelectors(writer, cssClassesRepository);

			writer.WriteRaw(System.Environment.NewLine);
		}

		private static void ExportDefaultStyles(XmlWriter writer)
		{
			// Produces "ol { margin-top: 0px;margin-bottom: 0px; }" after a line break, and the
			// same rule for ul.
			ExportCssStyle(writer, "ol", "margin-top: 0px;margin-bottom: 0px;");
			ExportCssStyle(writer, "ul", "margin-top: 0px;margin-bottom: 0px;");
		}

		private static void ExportCssClasses(XmlWriter writer, LegacyCssClassesRepository cssClassesRepository)
		{
			foreach (var className in cssClassesRepository.ClassNames)
			{
				ExportCssStyle(writer, "." + className, cssClassesRepository.GetClassDefinitionByClassName(className));
			}
		}

		private static void ExportCssStyle(XmlWriter writer, string selector, string value)
		{
			writer.WriteRaw(System.Environment.NewLine);
			writer.WriteRaw(selector);
			writer.WriteRaw(" { ");
			writer.WriteRaw(value);
			writer.WriteRaw(" }");
		}

		private static void ExportListItemSelectors(XmlWriter writer, LegacyCssClassesRepository cssClassesRepository)
		{
			// Without list style types, both the display rule and the counter rules are skipped.
			if (!cssClassesRepository.ListStyleTypes.Any())
			{
				return;
			}
			
			// Block display removes the browser's own list markers, leaving the :before content
			// below as the only numbering.
			ExportCssStyle(writer, "ol>li", "display: block;");

			var index = "index";

			foreach (var listStyleType in cssClassesRepository.ListStyleTypes)
			{
				// For the list style type "lower-roman" this writes ".l_lower-roman>li:before {
				// content: counter(index, lower-roman) ".";counter-increment: index; }". Each item
				// then shows its counter in that style, followed by a period.
				ExportCssStyle(
					writer,
					"." + cssClassesRepository.GetListClass(listStyleType) + ">li:before",
					"content: counter(" + index + ", " + listStyleType + ") \".\";counter-increment: " + index + ";");
			}
		}      
	}
}
