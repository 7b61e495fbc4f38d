/*
 * Builds one HTML style element holding the stylesheet for an Inline XBRL page export and returns
 * it as a string. ExportDocumentStyles opens the element on an XmlWriter over a memory stream.
 * ExportCssStyles then writes raw rules in a fixed order: page layout rules with screen and print
 * media blocks, then the shared classes from the context's CSS class store, then scale classes
 * grouped by definition. The media block contents are built as strings through StyleHelper, and
 * each landscape page class adds one rotation rule to the print block.
 */
using System.IO;
using System.Linq;
using System.Text;
using EnsureThat;
using Common.Extensions;
using System;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	/// <summary>
	/// Represents the exporter for all CSS classes that need to be declared in a DOCX document.
	/// </summary>
	internal sealed class DocumentStyleExporter : IDocumentStyleExporter
	{
		/// <summary>
		/// 	<see cref="IDocumentStyleExporter.ExportDocumentStyles(InlineXbrl.InlineXbrlExportingContext)"/>
		/// </summary>
		public string ExportDocumentStyles(InlineXbrlExportingContext context)
		{
			Ensure.That(context, "context").IsNotNull();

			using (var memoryStream = new MemoryStream())
			{
				// The XML declaration is left out so the result can go straight into an HTML
				// document as a fragment.
				var writer = System.Xml.XmlWriter.Create(memoryStream, new System.Xml.XmlWriterSettings() { OmitXmlDeclaration = true });

				writer.WriteStartElement("style");
				writer.WriteAttributeString("type", "text/css");

				ExportCssStyles(writer, context);

				writer.WriteEndElement();
				// The writer buffers its output, so it must be flushed before the stream is read,
				// or the stream may hold only part of the element.
				writer.Flush();

				return memoryStream.ReadAllText();
			}
		}

		private static void ExportCssStyles(System.Xml.XmlWriter writer, InlineXbrlExportingContext context)
		{
			// For equal specificity a later CSS rule wins, so the shared and scale classes come
			// after the page rules and can override them.
			ExportPageStyles(writer, context);
			ExportCommonCssClasses(writer, context);
			ExportScaleCssClasses(writer, context);
			// Ends the last rule with a line break so the closing style tag starts on its own
			// line.
			writer.WriteRaw(Environment.NewLine);
		}

		private static void ExportPageStyles(System.Xml.XmlWriter writer, InlineXbrlExportingContext context)
		{
			ExportCssStyle(writer, "#page-container", CreatePageContainerStyleDefinition());
			ExportCssStyle(writer, ".page", CreatePageStyleDefinition());
			ExportCssStyle(writer, "::selection", StyleHelper.GetProperty("background", "rgba(127, 255, 255, 0.4)"));

			// At-rules use the same writer: the nested rules from the Create methods end up inside
			// the braces, giving "@media screen { #page-container {...} .page {...} }".
			ExportCssStyle(writer, "@media screen", CreateScreenSettingsStyleDefinition());
			ExportCssStyle(writer, "@media print", CreatePrintSettingsStyleDefinition(context));
		}

		/// <summary>
		/// WriteRaw skips XML escaping, so quotes inside url() values reach the output unchanged.
		/// For that reason, value must already be a complete declaration list.
		/// </summary>
		private static void ExportCssStyle(System.Xml.XmlWriter writer, string selector, string value)
		{
			writer.WriteRaw(Environment.NewLine);
			writer.WriteRaw(selector);
			writer.WriteRaw(" { ");
			writer.WriteRaw(value);
			writer.WriteRaw(" }");
		}

		private static string CreatePageContainerStyleDefinition()
		{
			return StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "font-size", "0px"),
					sd => StyleHelper.AppendProperty(sd, "margin", "0px"),
					sd => StyleHelper.AppendProperty(sd, "padding", "0px"),
					sd => StyleHelper.AppendProperty(sd, "border", "0px")
				);
		}

		private static string CreatePageStyleDefinition()
		{
			return StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "position", "relative"),
					sd => StyleHelper.AppendProperty(sd, "overflow", "hidden"),
					sd => StyleHelper.AppendProperty(sd, "border", "0px"),
					sd => StyleHelper.AppendProperty(sd, "background-color", "white")
				);
		}

		/// <summary>
		/// On screen, the container fills the viewport and scrolls, and each page gets a margin and
		/// a shadow over a patterned background.
		/// </summary>
		private static string CreateScreenSettingsStyleDefinition()
		{
			var value = new StringBuilder();

			value.Append(StyleHelper.GetStyle("#page-container",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "position", "absolute"),
					sd => StyleHelper.AppendProperty(sd, "top", "0px"),
					sd => StyleHelper.AppendProperty(sd, "left", "0px"),
					sd => StyleHelper.AppendProperty(sd, "right", "0px"),
					sd => StyleHelper.AppendProperty(sd, "bottom", "0px"),
					sd => StyleHelper.AppendProperty(sd, "overflow", "auto"),
					sd => StyleHelper.AppendProperty(sd, "background-color", "#9e9e9e"),
					sd => StyleHelper.AppendProperty(sd, "background-image", @"url(""data:image/svg+xml;base64,PHN2ZyB4bWxucz0iaHR0cDovL3d3dy53My5vcmcvMjAwMC9zdmciIHdpZHRoPSI1IiBoZWlnaHQ9IjUiPgo8cmVjdCB3aWR0aD0iNSIgaGVpZ2h0PSI1IiBmaWxsPSIjOWU5ZTllIj48L3JlY3Q+CjxwYXRoIGQ9Ik0wIDVMNSAwWk02IDRMNCA2Wk0tMSAxTDEgLTFaIiBzdHJva2U9IiM4ODgiIHN0cm9rZS13aWR0aD0iMSI+PC9wYXRoPgo8L3N2Zz4="")")
				)));
			// Separates the nested rules. The last one has no trailing line break because
			// ExportCssStyle adds " }" right after it.
			value.AppendLine();

			value.Append(StyleHelper.GetStyle(".page",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "margin", "13px auto"),
					sd => StyleHelper.AppendProperty(sd, "box-shadow", "1px 1px 3px 1px #333")
				)));

			return value.ToString();
		}

		/// <summary>
		/// For print, margins, shadows and the container background are removed, and each page
		/// starts a new printed sheet without being split.
		/// </summary>
		private static string CreatePrintSettingsStyleDefinition(InlineXbrlExportingContext context)
		{
			var value = new StringBuilder();

			value.Append(StyleHelper.GetStyle("@page",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "margin", "0px")
				)));
			value.AppendLine();

			value.Append(StyleHelper.GetStyle("html",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "margin", "0px")
				)));
			value.AppendLine();
			
			value.Append(StyleHelper.GetStyle("body",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "margin", "0px"),
					sd => StyleHelper.AppendProperty(sd, "-webkit-print-color-adjust", "exact")
				)));
			value.AppendLine();
			
			value.Append(StyleHelper.GetStyle("#page-container",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "width", "auto"),
					sd => StyleHelper.AppendProperty(sd, "height", "auto"),
					sd => StyleHelper.AppendProperty(sd, "overflow", "visible"),
					sd => StyleHelper.AppendProperty(sd, "background-color", "transparent")
				)));
			value.AppendLine();
			
			value.Append(StyleHelper.GetStyle(".page",
				StyleHelper.GetStyleDefinition(
					sd => StyleHelper.AppendProperty(sd, "margin", "0px"),
					sd => StyleHelper.AppendProperty(sd, "box-shadow", "none"),
					sd => StyleHelper.AppendProperty(sd, "page-break-after", "always"),
					sd => StyleHelper.AppendProperty(sd, "page-break-inside", "avoid")
				)));

			// The landscape rules go last inside this string, so they apply only within @media
			// print.
			AddLandscapePagesStyles(value, context);

			return value.ToString();
		}

		private static void AddLandscapePagesStyles(StringBuilder styleDefinition, InlineXbrlExportingContext context)
		{
			foreach (var (cssClass, pageWidth) in context.CssClasses.LandscapePageClassesWithWidths())
			{
				// Separates this rule from the previous one, since the .page rule above ends
				// without a line break.
				styleDefinition.AppendLine();

				// Turns the page a quarter turn about its top-left corner, set by the
				// transform-origin below. Shifting it left by the page width first keeps the
				// rotated page in positive coordinates instead of above its box. If the converted
				// width is "800px", the value is "rotate(270deg) translate(-800px, 0)".
				var transformPropertyValue = $"rotate(270deg) translate(-{context.ConvertModelUnitsToPixels(pageWidth)}, 0)";

				styleDefinition.Append(StyleHelper.GetStyle(
					"." + cssClass,
					StyleHelper.GetStyleDefinition(
						sd => StyleHelper.AppendProperty(sd, "transform", transformPropertyValue),
						sd => StyleHelper.AppendProperty(sd, "transform-origin", "0 0")
					)));
			}
		}

		private static void ExportCommonCssClasses(System.Xml.XmlWriter writer, InlineXbrlExportingContext context)
		{
			foreach (var className in context.CssClasses.ClassNames)
			{
				ExportCssStyle(writer, "." + className, context.CssClasses.GetClassDefinitionByClassName(className));
			}
		}

		/// <summary>
		/// Each distinct scale definition is written once, with every class that shares it in one
		/// selector list. For classes s1 and s2, the selector is ".s1, .s2".
		/// </summary>
		private static void ExportScaleCssClasses(System.Xml.XmlWriter writer, InlineXbrlExportingContext context)
		{
			foreach (var classDefinition in context.CssClasses.ScaleClassDefinitions)
			{
				var cssClasses = context.CssClasses.GetScaleClassesByClassDefinition(classDefinition);
				ExportCssStyle(writer, string.Join(", ", cssClasses.Select(cn => $".{cn}")), classDefinition);
			}
		}
	}
}
