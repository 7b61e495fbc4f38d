/*
 * Builds the inline CSS style string for one rich-edit paragraph during inline XBRL export.
 * GetParagraphStyle first picks the element name, either "p" or the heading tag for heading
 * styles, and passes it to most helpers. Each helper decides whether to write its CSS property,
 * usually by checking the value against HtmlDefaultValues for that element so that values the
 * element already has are left out. The fixed order of calls sets the order of the properties in
 * the result. Lengths go through the context's unit converter into points, and HtmlStyleHelper
 * formats them.
 */
using System.Text;
using DevExpress.Office;
using DevExpress.XtraRichEdit.Export.Html;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using Prism.Logging;
using Common.Extensions;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class LegacyParagraphStyleDefinitionService : ILegacyParagraphStyleDefinitionService
    {
        /// <summary>
        /// Logs line spacing types and alignments that no case handles, instead of throwing.
        /// </summary>
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Taken from the export context; it turns model units into points for margins, indents and
        /// line heights.
        /// </summary>
        private readonly DocumentModelUnitConverter _unitConverter;
        /// <summary>
        /// Formats point values as CSS size strings; also taken from the context.
        /// </summary>
        private readonly HtmlStyleHelper _htmlStyleHelper;

        public LegacyParagraphStyleDefinitionService(
            ILoggerFacade logger,
            LegacyInlineXbrlExportingContext context)
        {
            // EnsureThat throws here, so a null logger or context fails at construction rather
            // than during export.
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _logger = logger;
            // Both helpers are captured once, so later changes to the context's properties are not
            // seen by this instance.
            _unitConverter = context.UnitConverter;
            _htmlStyleHelper = context.HtmlStyleHelper;
        }

        /// <summary>
        /// Returns properties only for settings that differ from the element's defaults, plus the
        /// ones written unconditionally: line-height for known spacing types, and text-indent 0pt
        /// for list paragraphs. The result can therefore be an empty string.
        /// shouldAddPageBreakBefore adds page-break-before at the end.
        /// </summary>
        public string GetParagraphStyle(Paragraph paragraph, bool shouldAddPageBreakBefore = false)
        {
            var styleDefinition = new StringBuilder();

            // The element name is the key for every default lookup below, so a heading paragraph
            // is compared with h-tag defaults rather than p defaults.
            var elementName = GetParagraphElementName(paragraph);

            AddDisplayIfNeeded(styleDefinition, paragraph);
            AddMarginTopIfNeeded(styleDefinition, paragraph, elementName);
            AddMarginRightIfNeeded(styleDefinition, paragraph, elementName);
            AddMarginBottomIfNeeded(styleDefinition, paragraph, elementName);
            AddMarginLeftIfNeeded(styleDefinition, paragraph, elementName);
            AddTextIndentIfNeeded(styleDefinition, paragraph, elementName);
            AddLineSpacingIfNeeded(styleDefinition, paragraph);
            AddTextAlignmentIfNeeded(styleDefinition, paragraph, elementName);
            AddBackgroundColorIfNeeded(styleDefinition, paragraph, elementName);
            AddDirectionIfNeeded(styleDefinition, paragraph);
            AddPageBreakIfNeeded(styleDefinition, shouldAddPageBreakBefore);

            // Trim strips any whitespace the appended properties leave at the ends.
            return styleDefinition.ToString().Trim();
        }

        /// <summary>
        /// Any paragraph whose style name is not a heading style is treated as a "p" element.
        /// </summary>
        private static string GetParagraphElementName(Paragraph paragraph)
        {
            return paragraph.ParagraphStyle.StyleName.IsHeadingStyle()
                ? paragraph.ParagraphStyle.StyleName.GetHtmlHeadingTag()
                : "p";
        }

        private static void AddDisplayIfNeeded(StringBuilder styleDefinition, Paragraph paragraph)
        {
            if (!paragraph.IsHidden())
            {
                return;
            }

            styleDefinition.AppendProperty("display", "none");
        }

        private void AddMarginTopIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            // When contextual spacing is on, the margin counts as 0 whatever SpacingBefore says,
            // so it is usually skipped as default. Otherwise SpacingBefore is converted and
            // rounded to points first.
            var marginTop = paragraph.ContextualSpacing ? 0 : _unitConverter.ModelUnitsToPointsFRound(paragraph.SpacingBefore);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "margin-top", marginTop))
            {
                return;
            }

            styleDefinition.AppendProperty("margin-top", _htmlStyleHelper.GetHtmlSizeInPoints(marginTop));
        }

        private void AddMarginRightIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            var marginRight = _unitConverter.ModelUnitsToPointsFRound(paragraph.RightIndent);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "margin-right", marginRight))
            {
                return;
            }

            styleDefinition.AppendProperty("margin-right", _htmlStyleHelper.GetHtmlSizeInPoints(marginRight));
        }

        private void AddMarginBottomIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            // Same rule as the top margin: contextual spacing forces 0, which suppresses
            // SpacingAfter.
            var marginBottom = paragraph.ContextualSpacing ? 0 : _unitConverter.ModelUnitsToPointsFRound(paragraph.SpacingAfter);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "margin-bottom", marginBottom))
            {
                return;
            }

            styleDefinition.AppendProperty("margin-bottom", _htmlStyleHelper.GetHtmlSizeInPoints(marginBottom));
        }

        private void AddMarginLeftIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            var marginLeft = _unitConverter.ModelUnitsToPointsFRound(paragraph.LeftIndent);
            // List paragraphs never get margin-left, even with a non-default LeftIndent.
            if (paragraph.IsInList() || HtmlDefaultValues.IsDefaultValue(elementName, "margin-left", marginLeft))
            {
                return;
            }

            styleDefinition.AppendProperty("margin-left", _htmlStyleHelper.GetHtmlSizeInPoints(marginLeft));
        }

        private void AddTextIndentIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            // In lists, text-indent 0pt is always written without a default check.
            if (paragraph.IsInList())
            {
                styleDefinition.AppendProperty("text-indent", "0pt");
                return;
            }

            var textIndent = GetTextIndentValue(paragraph);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "text-indent", textIndent))
            {
                return;
            }

            styleDefinition.AppendProperty("text-indent", _htmlStyleHelper.GetHtmlSizeInPoints(textIndent));
        }

        /// <summary>
        /// Hanging indents are negated. A hanging FirstLineIndent that converts to 18pt gives -18,
        /// and an indented one gives 18. Any other type gives 0, which is then usually dropped as
        /// default.
        /// </summary>
        private float GetTextIndentValue(Paragraph paragraph)
        {
            switch (paragraph.FirstLineIndentType)
            {
                case ParagraphFirstLineIndent.Indented:
                    return _unitConverter.ModelUnitsToPointsFRound(paragraph.FirstLineIndent);
                case ParagraphFirstLineIndent.Hanging:
                    return _unitConverter.ModelUnitsToPointsFRound(-paragraph.FirstLineIndent);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each known spacing type always writes a line-height. An unknown type only logs an error,
        /// so the paragraph gets no line-height at all.
        /// </summary>
        private void AddLineSpacingIfNeeded(StringBuilder styleDefinition, Paragraph paragraph)
        {
            switch (paragraph.LineSpacingType)
            {
                case ParagraphLineSpacing.Single:
                    HandleSingleLineSpacing(styleDefinition);
                    break;

                case ParagraphLineSpacing.Sesquialteral:
                    HandleOneAndHalfLineSpacing(styleDefinition);
                    break;

                case ParagraphLineSpacing.Double:
                    HandleDoubleLineSpacing(styleDefinition);
                    break;

                case ParagraphLineSpacing.Multiple:
                    HandleMultipleLineSpacing(styleDefinition, paragraph);
                    break;

                case ParagraphLineSpacing.Exactly:
                    HandleExactlyLineSpacing(styleDefinition, paragraph);
                    break;

                case ParagraphLineSpacing.AtLeast:
                    HandleLeastLineSpacing(styleDefinition, paragraph);
                    break;

                default:
                    _logger.Error($"Unknown '{paragraph.LineSpacingType}' line spacing type");
                    break;
            }
        }

        private static void HandleSingleLineSpacing(StringBuilder styleDefinition)
        {
            styleDefinition.AppendProperty("line-height", "1");
        }

        private static void HandleOneAndHalfLineSpacing(StringBuilder styleDefinition)
        {
            styleDefinition.AppendProperty("line-height", "1.5");
        }

        private static void HandleDoubleLineSpacing(StringBuilder styleDefinition)
        {
            styleDefinition.AppendProperty("line-height", "2");
        }

        private static void HandleMultipleLineSpacing(StringBuilder styleDefinition, Paragraph paragraph)
        {
            // In Multiple mode, LineSpacing is a factor rather than a length, so it goes out
            // unitless through ToInvariant. A factor of 1.15 becomes "1.15".
            styleDefinition.AppendProperty("line-height", paragraph.LineSpacing.ToInvariant());
        }

        private void HandleExactlyLineSpacing(StringBuilder styleDefinition, Paragraph paragraph)
        {
            // Unlike margins, this conversion is not rounded. The mso-line-height-rule property
            // added after it marks the height as exact.
            var lineHeight = _unitConverter.ModelUnitsToPointsF(paragraph.LineSpacing);

            styleDefinition.AppendProperty("line-height", _htmlStyleHelper.GetHtmlSizeInPoints(lineHeight));
            styleDefinition.AppendProperty("mso-line-height-rule", "exactly");
        }

        /// <summary>
        /// At-least spacing compares the minimum height with the font size. With DoubleFontSize 24
        /// the font is 12pt. A line spacing of 14pt is larger and is written as 14pt. A line
        /// spacing of 10pt is not, so the unitless "1" is used.
        /// </summary>
        private void HandleLeastLineSpacing(StringBuilder styleDefinition, Paragraph paragraph)
        {
            var characterFormattingInfo = paragraph.GetMergedCharacterProperties().Info;
            var fontSize = characterFormattingInfo.DoubleFontSize / 2f;
            var lineHeight = _unitConverter.ModelUnitsToPointsF(paragraph.LineSpacing);

            var lineHeightValue = lineHeight > fontSize ? _htmlStyleHelper.GetHtmlSizeInPoints(lineHeight) : "1";

            styleDefinition.AppendProperty("line-height", lineHeightValue);
        }

        private void AddTextAlignmentIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            // The default check runs on the alignment after table-cell and right-to-left mapping,
            // not on the paragraph's raw Alignment.
            var textAlignment = GetTextAlignment(paragraph);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "text-align", textAlignment))
            {
                return;
            }

            styleDefinition.AppendProperty("text-align", ToString(textAlignment));
        }

        private static ParagraphAlignment GetTextAlignment(Paragraph paragraph)
        {
            // In a table cell whose paragraph has exactly one tab, and that tab is decimal or
            // right, the text is right-aligned. It is left-aligned for right-to-left paragraphs.
            // This rule overrides the paragraph's own alignment.
            if (paragraph.GetCell() != null)
            {
                var tabs = paragraph.GetTabs();
                if (tabs.Count == 1 && (tabs[0].Alignment == TabAlignmentType.Decimal || tabs[0].Alignment == TabAlignmentType.Right))
                {
                    return paragraph.RightToLeft ? ParagraphAlignment.Left : ParagraphAlignment.Right;
                }
            }

            if (!paragraph.RightToLeft)
            {
                return paragraph.Alignment;
            }

            // For right-to-left paragraphs, Left and Right are swapped. Center and the justify
            // family pass through unchanged.
            switch (paragraph.Alignment)
            {
                case ParagraphAlignment.Right:
                    return ParagraphAlignment.Left;

                case ParagraphAlignment.Left:
                    return ParagraphAlignment.Right;

                default:
                    return paragraph.Alignment;
            }
        }

        /// <summary>
        /// Every justify and distribute variant collapses to CSS "justify". An unrecognised
        /// alignment is logged and falls back to "left".
        /// </summary>
        private string ToString(ParagraphAlignment paragraphAlignment)
        {
            switch (paragraphAlignment)
            {
                case ParagraphAlignment.Left:
                    return "left";
                case ParagraphAlignment.Right:
                    return "right";
                case ParagraphAlignment.Center:
                    return "center";
                case ParagraphAlignment.Justify:
                case ParagraphAlignment.Distribute:
                case ParagraphAlignment.JustifyLow:
                case ParagraphAlignment.JustifyMedium:
                case ParagraphAlignment.JustifyHigh:
                case ParagraphAlignment.ThaiDistribute:
                    return "justify";
                default:
                    _logger.Error($"Unknown '{paragraphAlignment}' paragraph alignment");
                    return "left";
            }
        }

        private static void AddBackgroundColorIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            // A colour with alpha 0 is fully transparent, so it is skipped even when it is not the
            // element default.
            if (HtmlDefaultValues.IsDefaultValue(elementName, "background-color", paragraph.BackColor) ||
                paragraph.BackColor.A == 0)
            {
                return;
            }

            styleDefinition.AppendProperty("background-color", paragraph.BackColor.ColorToStringBlended());
        }

        private static void AddDirectionIfNeeded(StringBuilder styleDefinition, Paragraph paragraph)
        {
            if (!paragraph.RightToLeft)
            {
                return;
            }

            // Written only for right-to-left paragraphs; left-to-right is never stated.
            styleDefinition.AppendProperty("direction", "rtl");
        }

        private static void AddPageBreakIfNeeded(StringBuilder styleDefinition, bool shouldAddPageBreakBefore)
        {
            if (!shouldAddPageBreakBefore)
            {
                return;
            }

            styleDefinition.AppendProperty("page-break-before", "always");
        }
    }
}
