/*
 * Builds the inline CSS style string for one text run inside a paragraph during inline XBRL
 * export. GetSpanStyle resolves the run's font from the document's font cache by index. It then
 * calls one helper per property group in a fixed order, which sets the property order in the
 * result. Most helpers compare against HtmlDefaultValues for the span's element key, which names a
 * span inside a heading for heading-styled paragraphs. Font size is always written, and the other
 * properties only when set and not already the default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Office.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using Prism.Logging;
using Common.Extensions;
using FontInfo = DevExpress.Office.Drawing.FontInfo;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class LegacySpanStyleDefinitionService : ILegacySpanStyleDefinitionService
    {
        /// <summary>
        /// Used only to report a mismatch between the cached font name and the run's own font name.
        /// </summary>
        private readonly ILoggerFacade _logger;

        public LegacySpanStyleDefinitionService(ILoggerFacade logger)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _logger = logger;
        }

        public string GetSpanStyle(Paragraph paragraph, TextRunStyleContainer textRunStyleContainer)
        {
            var styleDefinition = new StringBuilder();

            var elementName = GetSpanElementName(paragraph);

            // Family, italic and bold all come from this cached FontInfo rather than the run's
            // FontName. A mismatch is logged at info level and export carries on.
            var fontInfo = paragraph.DocumentModel.FontCache[textRunStyleContainer.FontCacheIndex];
            if (fontInfo.Name != textRunStyleContainer.FontName)
            {
                _logger.Info($"Font name '{fontInfo.Name}' from cache is different from '{textRunStyleContainer.FontName}' font name of text run");
            }

            AddDisplayIfNeeded(styleDefinition, textRunStyleContainer);
            AddFontFamilyIfNeeded(styleDefinition, fontInfo, elementName);
            AddFontStyleIfNeeded(styleDefinition, fontInfo, elementName);
            AddFontWeightIfNeeded(styleDefinition, fontInfo, elementName);
            AddFontSizeIfNeeded(styleDefinition, textRunStyleContainer);
            AddColorIfNeeded(styleDefinition, textRunStyleContainer, elementName);
            AddBackgroundColorIfNeeded(styleDefinition, textRunStyleContainer, elementName);
            AddTextDecorationIfNeeded(styleDefinition, textRunStyleContainer);
            AddCaseSensitivePropertiesIfNeeded(styleDefinition, textRunStyleContainer);

            return styleDefinition.ToString().Trim();
        }

        /// <summary>
        /// For heading styles this gives the heading tag followed by "&gt;span", a child-selector
        /// key, so that defaults inherited from the heading, such as bold, are not written again.
        /// </summary>
        private static string GetSpanElementName(Paragraph paragraph)
        {
            return paragraph.ParagraphStyle.StyleName.IsHeadingStyle()
                ? $"{paragraph.ParagraphStyle.StyleName.GetHtmlHeadingTag()}>span"
                : "span";
        }

        private static void AddDisplayIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            if (!styleContainer.Hidden)
            {
                return;
            }

            styleDefinition.AppendProperty("display", "none");
        }

        private static void AddFontFamilyIfNeeded(StringBuilder styleDefinition, FontInfo fontInfo, string elementName)
        {
            if (HtmlDefaultValues.IsDefaultValue(elementName, "font-family", fontInfo.Name))
            {
                return;
            }

            styleDefinition.AppendProperty("font-family", GetCorrectedFontFamilyName(fontInfo.Name));
        }

        /// <summary>
        /// Names containing whitespace or a digit are quoted for CSS. "Times New Roman" becomes
        /// 'Times New Roman', while "Arial" stays bare.
        /// </summary>
        private static string GetCorrectedFontFamilyName(string fontFamilyName)
        {
            return Regex.IsMatch(fontFamilyName, @"[\s\d]") ? $"'{fontFamilyName}'" : fontFamilyName;
        }

        private static void AddFontStyleIfNeeded(StringBuilder styleDefinition, FontInfo fontInfo, string elementName)
        {
            // Only a run that is italic gets a property, and not when the element is italic by
            // default. A non-italic run inside an italic-by-default element gets nothing either.
            if (!fontInfo.Italic || HtmlDefaultValues.IsDefaultValue(elementName, "font-style", "italic"))
            {
                return;
            }

            styleDefinition.AppendProperty("font-style", "italic");
        }

        private static void AddFontWeightIfNeeded(StringBuilder styleDefinition, FontInfo fontInfo, string elementName)
        {
            if (!fontInfo.Bold || HtmlDefaultValues.IsDefaultValue(elementName, "font-weight", "bold"))
            {
                return;
            }

            styleDefinition.AppendProperty("font-weight", "bold");
        }

        /// <summary>
        /// No default check here: every span states its size in points.
        /// </summary>
        private static void AddFontSizeIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            var fontSize = HtmlConvert.FontSizeToString(styleContainer.FontSize, System.Drawing.GraphicsUnit.Point);

            styleDefinition.AppendProperty("font-size", fontSize);
        }

        private static void AddColorIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer, string elementName)
        {
            // An empty colour means none is set, so no color property is written.
            if (HtmlDefaultValues.IsDefaultValue(elementName, "color", styleContainer.ForeColor) ||
                DXColor.IsEmpty(styleContainer.ForeColor))
            {
                return;
            }

            styleDefinition.AppendProperty("color", HtmlConvert.ToHtml(styleContainer.ForeColor));
        }

        private static void AddBackgroundColorIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer, string elementName)
        {
            // A zero alpha means transparent, so the background is skipped.
            if (HtmlDefaultValues.IsDefaultValue(elementName, "background-color", styleContainer.BackColor) ||
                styleContainer.BackColor.A == 0)
            {
                return;
            }

            styleDefinition.AppendProperty("background-color", HtmlConvert.ToHtml(styleContainer.BackColor));
        }

        private static void AddTextDecorationIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            // The list holds "underline", "line-through", both or neither. For example, both give
            // "underline line-through". The style property is written only when the list is not
            // empty.
            var textDecorations = GetTextDecorationValues(styleContainer).ToList();
            if (!textDecorations.Any())
            {
                return;
            }

            styleDefinition.AppendProperty("text-decoration", string.Join(" ", textDecorations));
            styleDefinition.AppendProperty("text-decoration-style", GetTextDecorationStyle(styleContainer));
        }

        private static IEnumerable<string> GetTextDecorationValues(TextRunStyleContainer styleContainer)
        {
            if (styleContainer.UnderlineType != UnderlineType.None)
            {
                yield return "underline";
            }

            if (styleContainer.StrikeoutType != StrikeoutType.None)
            {
                yield return "line-through";
            }
        }

        /// <summary>
        /// Both line styles are mapped, duplicates and "none" are removed, and the first one left
        /// is used. When underline and strikeout styles differ, the underline's style is chosen if
        /// it is not "none".
        /// </summary>
        private static string GetTextDecorationStyle(TextRunStyleContainer styleContainer)
        {
            return new[]
                {
                    styleContainer.UnderlineType.ToTextDecorationLineStyle(),
                    styleContainer.StrikeoutType.ToTextDecorationLineStyle()
                }
                .Distinct()
                .Except("none".Yield())
                .First();
        }

        private static void AddCaseSensitivePropertiesIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            // All caps and small caps are checked separately, so a run can get both text-transform
            // and font-variant.
            if (styleContainer.AllCaps)
            {
                styleDefinition.AppendProperty("text-transform", "uppercase");
            }

            if (styleContainer.SmallCaps)
            {
                styleDefinition.AppendProperty("font-variant", "small-caps");
            }
        }
    }
}
