/*
 * Builds the CSS text for a text-run span in two parts. GetSpanClass gives properties that depend
 * only on the run and its paragraph: font, size, spacing, colors, decorations, capitalization, and
 * a top margin for runs smaller than the given row size. It leaves out font family, italic, bold
 * and colors when HtmlDefaultValues reports them as the default for the span's element selector.
 * GetSpanStyle gives inline properties that depend on row layout: hiding, a decimal-tab left
 * offset, vertical offset, sub/superscript, and horizontal scaling from measured text width. Both
 * append through StyleHelper.AppendProperty, and the context converts points and model units to
 * pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Office;
using DevExpress.Office.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Layout;
using EnsureThat;
using Common.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using Prism.Logging;
using SuccincT.Options;
using StyleHelper = FormatProviders.Xbrl.Export.InlineXbrl.Helpers.StyleHelper;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class SpanStyleDefinitionService : ISpanStyleDefinitionService
    {
        public SpanStyleDefinitionService(InlineXbrlExportingContext context, ILoggerFacade logger)
        {
            Ensure.That(context, nameof(context)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// maxFontSizeInRow is in points like the run's FontSize. It feeds only
        /// AddMarginTopIfNeeded.
        /// </summary>
        public string GetSpanClass(Paragraph paragraph, TextRunStyleContainer styleContainer, float maxFontSizeInRow)
        {
            var result = new StringBuilder();
            var spanElement = GetSpanElementName(paragraph);
            // Font name, italic and bold come from the document's font cache entry, not from the
            // run container. A name mismatch is only logged and the cached font is used.
            var fontInfo = paragraph.DocumentModel.FontCache[styleContainer.FontCacheIndex];
            if (fontInfo.Name != styleContainer.FontName)
            {
                _logger.Info($"Font name '{fontInfo.Name}' from cache is different from '{styleContainer.FontName}' font name of text run");
            }

            AddMarginTopIfNeeded(result, styleContainer, maxFontSizeInRow);

            AddFontFamilyIfNeeded(result, fontInfo, spanElement);
            AddFontStyleIfNeeded(result, fontInfo, spanElement);
            AddFontWeightIfNeeded(result, fontInfo, spanElement);
            AddFontSizeIfNeeded(result, styleContainer);
            AddSpacingIfNeeded(result, styleContainer);
            AddPropertyToDisplayAllSpaces(result);

            AddColorIfNeeded(result, styleContainer, spanElement);
            AddBackgroundColorIfNeeded(result, styleContainer, spanElement);
            AddTextDecorationIfNeeded(result, styleContainer);
            AddCaseSensitivePropertiesIfNeeded(result, styleContainer);

            return result.ToString().Trim();
        }

        /// <summary>
        /// text is measured only in the horizontal-scale branch. shouldAddBoxLeftOffsetIfNeeded
        /// gates the decimal-tab offset.
        /// </summary>
        public string GetSpanStyle(RowWrapper rowWrapper, TextRunStyleContainer styleContainer, string text, bool shouldAddBoxLeftOffsetIfNeeded)
        {
            var result = new StringBuilder();
            var row = rowWrapper.Row;
            var paragraph = row.Paragraph;
            var isPositionDefined = false;

            // Hidden runs get display:none. The scale branch below is skipped for hidden runs, so
            // it never adds a conflicting display:inline-block.
            AddDisplayIfNeeded(result, styleContainer);

            if (shouldAddBoxLeftOffsetIfNeeded && paragraph.DoesParagraphInCellAndContainDecimalTab())
            {
                // The offset uses the first span box in logical order. If there is none, nothing
                // is written. The left value is the gap between the row's left bound and that
                // box's left bound, converted from model units to pixels.
                if (row.BoxesLogicalOrder.TryFirst(b => b.IsSpanBox()).Match(out var requiredBox))
                {
                    StyleHelper.AppendProperty(result, "position", "relative");
                    isPositionDefined = true;
                    var leftOffset = _context.ConvertModelUnitsToPixels(requiredBox.Bounds.Left - rowWrapper.Bounds.Left);
                    StyleHelper.AppendProperty(result, "left", leftOffset);
                }
            }

            // isPositionDefined keeps "position: relative" from being appended twice when the
            // decimal-tab block already wrote it.
            if (styleContainer.VerticalOffset != 0)
            {
                if (!isPositionDefined)
                {
                    StyleHelper.AppendProperty(result, "position", "relative");
                    isPositionDefined = true;
                }

                // VerticalOffset is in points. It is written as "bottom", so a positive value
                // raises the text.
                var bottomOffset = _context.ConvertPointsToPixels(styleContainer.VerticalOffset);
                StyleHelper.AppendProperty(result, "bottom", bottomOffset);
            }

            if (styleContainer.Script != CharacterFormattingScript.Normal)
            {
                // Subscript aligns to the bottom; any other non-normal script aligns to the top.
                // The size is half the run's size: a 10 pt run gets 5 pt, converted to model units
                // and then to pixels.
                var alignment = styleContainer.Script == CharacterFormattingScript.Subscript ? "bottom" : "top";
                var fontSize = _context.ConvertModelUnitsToPixels(_context.PointsToModelUnitsF(styleContainer.FontSize / 2));
                if (!isPositionDefined)
                {
                    StyleHelper.AppendProperty(result, "position", "relative");
                }

                StyleHelper.AppendProperty(result, "vertical-align", alignment);
                StyleHelper.AppendProperty(result, "font-size", fontSize);
            }

            // Scaling is written only when the run's scale is not 100, the row has no scale of its
            // own, and the run is visible.
            if (styleContainer.Scale != 100 && !rowWrapper.Scale.HasValue && !styleContainer.Hidden)
            {
                var fontInfo = paragraph.DocumentModel.FontCache[styleContainer.FontCacheIndex];
                var textWidth = TextSizeHelper.CalculateTextWidth(text, fontInfo, paragraph.RightToLeft, _context.ScreenDpi);
                var negativeSpacing = styleContainer.Spacing < 0 ? _context.ModelUnitsToPixelsF(styleContainer.Spacing) : 0;
                // scaleX does not shrink the layout box, so an explicit width reserves the scaled
                // size. For example, 200 px of text at Scale 50 with no negative spacing gives a
                // 100 px width. Positive spacing is not added.
                var width = textWidth * styleContainer.Scale / 100 + negativeSpacing;
                var scale = HtmlHelper.ToInvariant(styleContainer.Scale / 100f);
                // The transform origin follows right alignment so scaled text stays against the
                // right edge. Every other alignment scales from the left.
                var alignment = paragraph.Alignment == ParagraphAlignment.Right ? "right" : "left";

                StyleHelper.AppendProperty(result, "display", "inline-block");
                StyleHelper.AppendProperty(result, "transform", "scaleX(" + scale + ")");
                StyleHelper.AppendProperty(result, "transform-origin", alignment);
                StyleHelper.AppendProperty(result, "width", HtmlHelper.ToPixels(width));
            }

            return result.ToString();
        }

        private static string GetSpanElementName(Paragraph paragraph)
        {
            // In heading-styled paragraphs the selector becomes the heading tag from StyleHelper
            // followed by ">span". Element defaults are then checked against that selector.
            if (!StyleHelper.IsHeadingStyle(paragraph.ParagraphStyle.StyleName))
            {
                return "span";
            }

            var headingElementName = StyleHelper.GetHtmlHeadingTag(paragraph.ParagraphStyle.StyleName);
            return headingElementName + ">span";
        }

        private void AddMarginTopIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer, float maxFontSizeInRow)
        {
            // A margin is added only when the size difference exceeds the 2 pt threshold (plus a
            // 0.001 tolerance for float error) and the run has no vertical offset. For example, a
            // row size of 14 pt and a run of 10 pt give a margin-top of 14 − 10 − 2 = 2 pt,
            // converted to pixels.
            if (Math.Abs(maxFontSizeInRow - styleContainer.FontSize) < FontSizeDifferenceThreshold + 0.001 || styleContainer.VerticalOffset != 0)
            {
                return;
            }

            var marginTop = _context.ConvertPointsToPixels(maxFontSizeInRow - styleContainer.FontSize - FontSizeDifferenceThreshold);
            StyleHelper.AppendProperty(styleDefinition, "display", "inline-block");
            StyleHelper.AppendProperty(styleDefinition, "margin-top", marginTop);
        }

        private static void AddFontFamilyIfNeeded(StringBuilder styleDefinition, FontInfo fontInfo, string elementName)
        {
            if (HtmlDefaultValues.IsDefaultValue(elementName, "font-family", fontInfo.Name))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "font-family", GetCorrectedFontFamilyName(fontInfo.Name));
        }

        private static string GetCorrectedFontFamilyName(string fontFamilyName)
        {
            // Workaround to fix browsers issues when a font family name has more than one word
            var regex = new Regex(@"[\s\d]");
            // Names containing whitespace or a digit are quoted: "Times New Roman" becomes 'Times
            // New Roman', while Arial stays unquoted.
            return regex.IsMatch(fontFamilyName) ? "'" + fontFamilyName + "'" : fontFamilyName;
        }

        private static void AddFontStyleIfNeeded(StringBuilder styleDefinition, FontInfo fontInfo, string elementName)
        {
            // Italic is written only when the font is italic and the element is not italic by
            // default. A non-italic font gets no font-style at all.
            if (!fontInfo.Italic || HtmlDefaultValues.IsDefaultValue(elementName, "font-style", "italic"))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "font-style", "italic");
        }

        private static void AddFontWeightIfNeeded(StringBuilder styleDefinition, FontInfo fontInfo, string elementName)
        {
            if (!fontInfo.Bold || HtmlDefaultValues.IsDefaultValue(elementName, "font-weight", "bold"))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "font-weight", "bold");
        }

        /// <summary>
        /// Font size is always written, whatever the element defaults.
        /// </summary>
        private void AddFontSizeIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            var fontSizeInPixels = _context.ConvertPointsToPixels(styleContainer.FontSize);
            StyleHelper.AppendProperty(styleDefinition, "font-size", fontSizeInPixels);
        }

        private void AddSpacingIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            if (styleContainer.Spacing == 0)
            {
                return;
            }

            // Spacing is in model units, not points like the font size.
            var letterSpacing = _context.ConvertModelUnitsToPixels(styleContainer.Spacing);
            StyleHelper.AppendProperty(styleDefinition, "letter-spacing", letterSpacing);
        }

        // We migrate from XtraRichEdit.RichEditControl to XtraRichEdit.Export.RichTextWebDocumentExporter.
        // There are two important differences between those controls, one of which is that spaces that appear
        // after last characters that are not white space are ignored by RichTextWebDocumentExporter. 
        // In RichEditControl each space is preserved. RichTextWebDocumentExporter has ExportPartialParagraphs
        // property, that specifies if spaces are ignored or not, but there are some rows that have digits
        // after all spaces. In this case we need to have possibility to leave the spaces with digits.
        private static void AddPropertyToDisplayAllSpaces(StringBuilder styleDefinition)
        {
            StyleHelper.AppendProperty(styleDefinition, "white-space", "pre");
        }

        private static void AddColorIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer,
            string elementName)
        {
            // Colors equal to the element default, and empty colors, are not written.
            if (HtmlDefaultValues.IsDefaultValue(elementName, "color", styleContainer.ForeColor) || DXColor.IsEmpty(styleContainer.ForeColor))
            {
                return;
            }

            var color = HtmlConvert.ToHtml(styleContainer.ForeColor);
            StyleHelper.AppendProperty(styleDefinition, "color", color);
        }

        private static void AddBackgroundColorIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer,
            string elementName)
        {
            // A fully transparent background (alpha 0) is skipped along with default values.
            if (HtmlDefaultValues.IsDefaultValue(elementName, "background-color", styleContainer.BackColor) ||
                    styleContainer.BackColor.A == 0)
            {
                return;
            }
            
            var color = HtmlConvert.ToHtml(styleContainer.BackColor);
            StyleHelper.AppendProperty(styleDefinition, "background-color", color);
        }

        private static void AddTextDecorationIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            // Underline comes before line-through, so a run with both gets "underline
            // line-through".
            var textDecorations = GetTextDecorationValues(styleContainer).ToList();
            if (!textDecorations.Any())
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "text-decoration", string.Join(" ", textDecorations));
            StyleHelper.AppendProperty(styleDefinition, "text-decoration-style", GetTextDecorationStyle(styleContainer));
        }

        private static IEnumerable<string> GetTextDecorationValues(TextRunStyleContainer styleContainer)
        {
            if (styleContainer.UnderlineType != UnderlineType.None)
            {
                yield return"underline";
            }

            if (styleContainer.StrikeoutType != StrikeoutType.None)
            {
                yield return "line-through";
            }
        }

        private static string GetTextDecorationStyle(TextRunStyleContainer styleContainer)
        {
            var underlineStyle = HtmlHelper.ToTextDecorationLineStyle(styleContainer.UnderlineType);
            var strikethroughStyle = HtmlHelper.ToTextDecorationLineStyle(styleContainer.StrikeoutType);

            // CSS has one text-decoration-style for all lines, so one value is chosen. After
            // Distinct and dropping "none", the underline's style comes first, then the
            // strikeout's.
            return new[] { underlineStyle, strikethroughStyle }
                .Distinct()
                .Except("none".Yield())
                .First();
        }

        private static void AddCaseSensitivePropertiesIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            // Both properties can be emitted for the same run.
            if (styleContainer.AllCaps)
            {
                StyleHelper.AppendProperty(styleDefinition, "text-transform", "uppercase");
            }

            if (styleContainer.SmallCaps)
            {
                StyleHelper.AppendProperty(styleDefinition, "font-variant", "small-caps");
            }
        }

        private static void AddDisplayIfNeeded(StringBuilder styleDefinition, TextRunStyleContainer styleContainer)
        {
            if (!styleContainer.Hidden)
            {
                return;
            }
            
            StyleHelper.AppendProperty(styleDefinition, "display", "none");
        }

        private readonly InlineXbrlExportingContext _context;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// The threshold is in points. It is both the trigger for a top margin and the amount
        /// subtracted from it.
        /// </summary>
        private const float FontSizeDifferenceThreshold = 2f;
    }
}
