/*
 * Builds the inline CSS for an exported paragraph row from its layout Row and the Paragraph that
 * row belongs to. GetParagraphStyle first resolves the HTML element name, "p" or a heading tag.
 * This must come first because the right and left margin, text-align and background checks ask
 * HtmlDefaultValues whether a value is that element's default and skip it if so. Declarations then
 * follow in a fixed order: display, four margins, alignment, background, direction and horizontal
 * scaling. The result is trimmed. Enum values with no known mapping are reported through the
 * logger and fall back to a default.
 */
using System.Linq;
using System.Text;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Models;
using Prism.Logging;
using Common.Extensions;
using Layout = DevExpress.XtraRichEdit.Layout;
using Paragraph = DevExpress.XtraRichEdit.Model.Paragraph;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class ParagraphStyleDefinitionService : IParagraphStyleDefinitionService
    {
        private readonly ILoggerFacade _logger;

        private readonly InlineXbrlExportingContext _context;

        public ParagraphStyleDefinitionService(ILoggerFacade logger, InlineXbrlExportingContext context)
        {
            Ensure.That(logger).IsNotNull();
            Ensure.That(context).IsNotNull();
            _logger = logger;
            _context = context;
        }

        /// <summary>
        /// The style is computed per layout row, and the trimmed result drops any leading or
        /// trailing whitespace left by the appended declarations.
        /// </summary>
        public string GetParagraphStyle(RowWrapper rowWrapper)
        {
            StringBuilder styleDefinition = new StringBuilder();
            Paragraph paragraph = rowWrapper.Row.Paragraph;
            // Resolved before any property is added, because several checks compare against
            // defaults that depend on the element.
            string elementName = GetParagraphElementName(paragraph);
            AddDisplayIfNeeded(styleDefinition, paragraph);
            AddMarginTopIfNeeded(styleDefinition, rowWrapper.Row);
            AddMarginRightIfNeeded(styleDefinition, paragraph, elementName);
            AddMarginBottomIfNeeded(styleDefinition, rowWrapper.Row);
            AddMarginLeftIfNeeded(styleDefinition, rowWrapper, elementName);
            AddTextAlignmentIfNeeded(styleDefinition, rowWrapper.Row, elementName);
            AddBackgroundColorIfNeeded(styleDefinition, paragraph, elementName);
            AddDirectionIfNeeded(styleDefinition, paragraph);
            AddTransformIfNeeded(styleDefinition, rowWrapper);
            return styleDefinition.ToString().Trim();
        }

        /// <summary>
        /// Paragraphs whose style name StyleHelper treats as a heading map to a heading tag; all
        /// others map to "p".
        /// </summary>
        private static string GetParagraphElementName(Paragraph paragraph)
        {
            if (!StyleHelper.IsHeadingStyle(paragraph.ParagraphStyle.StyleName))
            {
                return "p";
            }

            return StyleHelper.GetHtmlHeadingTag(paragraph.ParagraphStyle.StyleName);
        }

        private static void AddDisplayIfNeeded(StringBuilder styleDefinition, Paragraph paragraph)
        {
            if (!paragraph.IsHidden())
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "display", "none");
        }

        /// <summary>
        /// The spacing before comes from the layout row. Zero adds nothing, and any other value is
        /// converted from model units to pixels.
        /// </summary>
        private void AddMarginTopIfNeeded(StringBuilder styleDefinition, Layout.Row row)
        {
            int pixels = row.CalculateSpacingBefore(_context.PieceTable);
            if (pixels == 0)
            {
                return;
            }

            float pixelsF = _context.ModelUnitsToPixelsF(pixels);
            StyleHelper.AppendProperty(styleDefinition, "margin-top", pixelsF.ToPixels());
        }

        /// <summary>
        /// Unlike the top and bottom margins, this is compared against the element's default right
        /// margin rather than against zero.
        /// </summary>
        private void AddMarginRightIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            float pixels = _context.ModelUnitsToPixelsF(paragraph.RightIndent);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "margin-right", pixels))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "margin-right", pixels.ToPixels());
        }

        private void AddMarginBottomIfNeeded(StringBuilder styleDefinition, Layout.Row row)
        {
            int pixels = row.CalculateSpacingAfter();
            if (pixels == 0)
            {
                return;
            }

            float pixelsF = _context.ModelUnitsToPixelsF(pixels);
            StyleHelper.AppendProperty(styleDefinition, "margin-bottom", pixelsF.ToPixels());
        }

        private void AddMarginLeftIfNeeded(StringBuilder styleDefinition, RowWrapper rowWrapper, string elementName)
        {
            // Left margins are written only for rows inside table cells. Other rows get none.
            if (!rowWrapper.Row.IsTabelCellRow)
            {
                return;
            }

            float pixels = _context.ModelUnitsToPixelsF(CalculateLeftIndent(rowWrapper.Row));
            if (HtmlDefaultValues.IsDefaultValue(elementName, "margin-left", pixels))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "margin-left", pixels.ToPixels());
        }

        /// <summary>
        /// Returns a left indent in model units. For list paragraphs in a table cell whose left
        /// indent is empty (0 when not hanging, or 0 or less when hanging), the indent comes from
        /// left-aligned tab stops. That is the first tab's position, or for a hanging indent with
        /// at least two tabs, the gap between the first two; for example, tabs at 360 and 720 give
        /// 360. Otherwise the first-line indent type decides.
        /// </summary>
        private int CalculateLeftIndent(Layout.Row row)
        {
            if (row.IsTabelCellRow && row.Paragraph.IsInList()
                && (row.Paragraph.FirstLineIndentType != ParagraphFirstLineIndent.Hanging && row.Paragraph.LeftIndent == 0
                || row.Paragraph.FirstLineIndentType == ParagraphFirstLineIndent.Hanging && row.Paragraph.LeftIndent <= 0))
            {
                // Only left-aligned tabs count. If none exist, control falls through to the switch
                // below.
                var tabs = row.Paragraph.GetTabs().Where(t => t.Alignment == TabAlignmentType.Left).ToList();
                if (tabs.IsNotEmpty())
                {
                    return row.Paragraph.FirstLineIndentType != ParagraphFirstLineIndent.Hanging || tabs.Count <= 1
                        ? tabs[0].Position
                        : tabs[1].Position - tabs[0].Position;
                }
            }

            switch (row.Paragraph.FirstLineIndentType)
            {
                case ParagraphFirstLineIndent.None:
                    return row.Paragraph.LeftIndent;
                case ParagraphFirstLineIndent.Indented:
                    // The first-line indent is added only on the paragraph's first row. For
                    // example, LeftIndent 720 and FirstLineIndent 360 give 1080 on the first row
                    // and 720 on later rows.
                    return row.IsFirstParagraphRow ? row.Paragraph.LeftIndent + row.Paragraph.FirstLineIndent : row.Paragraph.LeftIndent;
                case ParagraphFirstLineIndent.Hanging:
                    // A hanging indent pulls the first row left, so 720 - 360 gives 360. List
                    // paragraphs keep the plain left indent.
                    return row.IsFirstParagraphRow && !row.Paragraph.IsInList()
                        ? row.Paragraph.LeftIndent - row.Paragraph.FirstLineIndent
                        : row.Paragraph.LeftIndent;
                default:
                    // Unknown indent types are logged and use the plain left indent.
                    _logger.Error($"Unknown '{row.Paragraph.FirstLineIndentType}' first line indent type");
                    return row.Paragraph.LeftIndent;
            }
        }

        private void AddTextAlignmentIfNeeded(StringBuilder styleDefinition, Layout.Row row, string elementName)
        {
            // Paragraphs in a cell that contain a decimal tab get no text-align at all.
            if (row.Paragraph.DoesParagraphInCellAndContainDecimalTab())
            {
                return;
            }

            ParagraphAlignment textAlignment = GetTextAlignment(row.Paragraph);
            if (HtmlDefaultValues.IsDefaultValue(elementName, "text-align", textAlignment))
            {
                return;
            }

            string textAlignmentString = ToString(textAlignment);
            StyleHelper.AppendProperty(styleDefinition, "text-align", textAlignmentString);
            // Because each row is styled on its own, text-align-last also applies the alignment,
            // such as justify, to that row's single line. The paragraph's last row keeps default
            // last-line handling unless it ends with a section mark that has no paragraph mark
            // before it.
            if (!row.IsLastParagraphRow || DoesRowEndSectionBreakWithoutParagraphMarkBefore(row))
            {
                StyleHelper.AppendProperty(styleDefinition, "text-align-last", textAlignmentString);
            }
        }

        /// <summary>
        /// For right-to-left paragraphs, Left and Right are swapped. Center and the justify
        /// variants are unchanged.
        /// </summary>
        private static ParagraphAlignment GetTextAlignment(Paragraph paragraph)
        {
            if (!paragraph.RightToLeft)
            {
                return paragraph.Alignment;
            }

            ParagraphAlignment alignment;
            switch (paragraph.Alignment)
            {
                case ParagraphAlignment.Left:
                    alignment = ParagraphAlignment.Right;
                    break;
                case ParagraphAlignment.Right:
                    alignment = ParagraphAlignment.Left;
                    break;
                default:
                    alignment = paragraph.Alignment;
                    break;
            }

            return alignment;
        }

        /// <summary>
        /// Every justify and distribute variant collapses to "justify". Unknown values are logged
        /// and written as "left".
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

        private static bool DoesRowEndSectionBreakWithoutParagraphMarkBefore(Layout.Row row)
        {
            // True only when the row's last box is a section mark, the row has more than one box,
            // and the box before it is not a paragraph mark. The count check keeps the index Count
            // - 2 valid.
            return row.BoxesLogicalOrder.Last is Layout.SectionMarkBox
                   && row.BoxesLogicalOrder.Count > 1
                   && !(row.BoxesLogicalOrder[row.BoxesLogicalOrder.Count - 2] is Layout.ParagraphMarkBox);
        }

        private static void AddBackgroundColorIfNeeded(StringBuilder styleDefinition, Paragraph paragraph, string elementName)
        {
            // Skips the element's default color and any fully transparent color (alpha 0). Other
            // colors are written blended through ColorToStringBlended.
            if (HtmlDefaultValues.IsDefaultValue(elementName, "background-color", paragraph.BackColor) || paragraph.BackColor.A == 0)
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "background-color", paragraph.BackColor.ColorToStringBlended());
        }

        private static void AddDirectionIfNeeded(StringBuilder styleDefinition, Paragraph paragraph)
        {
            if (!paragraph.RightToLeft)
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "direction", "rtl");
        }

        private void AddTransformIfNeeded(StringBuilder styleDefinition, RowWrapper rowWrapper)
        {
            // Skips when a scale class name is already set for the current row, or when the
            // wrapper has no scale value.
            if (_context.CurrentRowScaleClassName.HasValue || !rowWrapper.Scale.Match(out int scale))
            {
                return;
            }

            // The scale is a percentage, so for example 80 becomes 0.8 and the result is
            // "scaleX(0.8)".
            string scaleRatio = (scale / 100f).ToInvariant();
            StyleHelper.AppendProperty(styleDefinition, "transform", "scaleX(" + scaleRatio + ")");
            // The left origin keeps the row's left edge in place while it is scaled horizontally.
            StyleHelper.AppendProperty(styleDefinition, "transform-origin", "left");
        }
    }
}
