/*
 * Builds the inline CSS declaration string for one table cell in the older inline XBRL export.
 * GetTableCellStyle appends properties to a single StringBuilder in a fixed order: borders,
 * padding, width, background, vertical alignment and white-space. Border and padding declarations
 * are added on every call, and the others only when the cell needs them. The constructor reads the
 * document model, unit converter and HTML style helper from the exporting context once, and every
 * call then uses these shared objects. The bottom border prefers the merged-cell bottom border
 * that TableInfo supplies over the cell's own border.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using DevExpress.Office;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit.Export.Html;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class LegacyTableCellStyleDefinitionService : ILegacyTableCellStyleDefinitionService
    {
        /// <summary>
        /// Kept so that AddWidthIfNeeded can use the context's width-to-pixels conversion.
        /// </summary>
        private readonly LegacyInlineXbrlExportingContext _context;

        private readonly DocumentModel _documentModel;

        private readonly DocumentModelUnitConverter _unitConverter;

        private readonly HtmlStyleHelper _htmlStyleHelper;

        public LegacyTableCellStyleDefinitionService(LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(context).IsNotNull();
            _context = context;
            _documentModel = context.PieceTable.DocumentModel;
            _unitConverter = context.UnitConverter;
            _htmlStyleHelper = context.HtmlStyleHelper;
        }

        /// <summary>
        /// Appends declarations in a fixed order and returns them as one string. Border and padding
        /// are always present, so the result is never empty.
        /// </summary>
        public string GetTableCellStyle(TableCell cell, TableInfo tableInfo)
        {
            StringBuilder styleDefinition = new StringBuilder();
            AddBorders(styleDefinition, cell, tableInfo);
            AddPadding(styleDefinition, cell);
            AddWidthIfNeeded(styleDefinition, cell);
            AddBackgroundIfNeeded(styleDefinition, cell);
            AddVerticalAlignmentIfNeeded(styleDefinition, cell);
            CustomizeDisplayOfWhiteSpacesIfNeeded(styleDefinition, cell);
            return styleDefinition.ToString();
        }

        private void AddBorders(StringBuilder styleDefinition, TableCell cell, TableInfo tableInfo)
        {
            StyleHelper.AppendProperty(styleDefinition, "border-left", GetHtmlBorder(cell.GetActualLeftCellBorder()));
            StyleHelper.AppendProperty(styleDefinition, "border-top", GetHtmlBorder(cell.GetActualTopCellBorder()));
            StyleHelper.AppendProperty(styleDefinition, "border-right", GetHtmlBorder(cell.GetActualRightCellBorder()));
            // For merged cells the bottom border comes from TableInfo's merged-cell properties. A
            // null there falls back to the cell's own actual bottom border.
            BorderBase mergedCellBottomBorder = tableInfo.GetMergedCellProperties(cell).ActualBottomBorder
                ?? cell.GetActualBottomCellBorder();
            StyleHelper.AppendProperty(styleDefinition, "border-bottom", GetHtmlBorder(mergedCellBottomBorder));
        }

        /// <summary>
        /// Produces the CSS border shorthand "width color style", for example "1.5pt #FF0000
        /// dashed", or "none" for a nil border.
        /// </summary>
        private string GetHtmlBorder(BorderBase border)
        {
            if (IsBorderNil(border))
            {
                return "none";
            }

            Color borderColor = border.GetColor(_documentModel);
            // An empty model color becomes the CSS system color windowtext instead of an explicit
            // hex value.
            string borderColorInHtml = DXColor.IsEmpty(borderColor) ? "windowtext" : HtmlConvert.ToHtml(borderColor);
            // The width is converted to points, rounded to one decimal and raised to at least 1pt.
            // For example, 0.25pt rounds to 0.3 and is raised to 1.0, which gives "1pt", while
            // 1.46pt gives "1.5pt". The invariant culture keeps the decimal separator a dot.
            double borderSize = Math.Max(1.0, Math.Round(_unitConverter.ModelUnitsToPointsF(border.Width), 1));
            string borderSizeInHtml = borderSize.ToString(CultureInfo.InvariantCulture) + "pt";
            string borderStyle = GetHtmlBorderStyle(border.Style);

            return borderSizeInHtml + " " + borderColorInHtml + " " + borderStyle;
        }

        /// <summary>
        /// None, Nil and Disabled are all treated as no border.
        /// </summary>
        private static bool IsBorderNil(BorderBase border)
        {
            return border.Style == BorderLineStyle.None || border.Style == BorderLineStyle.Nil
                || border.Style == BorderLineStyle.Disabled;
        }

        /// <summary>
        /// Only Dotted, Dashed, Double, Inset and Outset map to CSS names of their own. Every other
        /// line style falls back to solid.
        /// </summary>
        private static string GetHtmlBorderStyle(BorderLineStyle borderStyle)
        {
            string htmlBorderStyle;
            switch (borderStyle)
            {
                case BorderLineStyle.Dotted:
                    htmlBorderStyle = "dotted";
                    break;
                case BorderLineStyle.Dashed:
                    htmlBorderStyle = "dashed";
                    break;
                case BorderLineStyle.Double:
                    htmlBorderStyle = "double";
                    break;
                case BorderLineStyle.Inset:
                    htmlBorderStyle = "inset";
                    break;
                case BorderLineStyle.Outset:
                    htmlBorderStyle = "outset";
                    break;
                default:
                    htmlBorderStyle = "solid";
                    break;
            }

            return htmlBorderStyle;
        }

        private void AddPadding(StringBuilder styleDefinition, TableCell cell)
        {
            StyleHelper.AppendProperty(styleDefinition, "padding", GetHtmlPadding(cell));
        }

        /// <summary>
        /// Builds the CSS padding shorthand in top, right, bottom, left order. Each actual cell
        /// margin is cast to WidthUnit, and its Value is converted from model units to points.
        /// </summary>
        private string GetHtmlPadding(TableCell cell)
        {
            return _htmlStyleHelper.GetHtmlSizeInPoints(_unitConverter.ModelUnitsToPointsF(((WidthUnit)cell.GetActualTopMargin()).Value))
                + " " + _htmlStyleHelper.GetHtmlSizeInPoints(_unitConverter.ModelUnitsToPointsF(((WidthUnit)cell.GetActualRightMargin()).Value))
                + " " + _htmlStyleHelper.GetHtmlSizeInPoints(_unitConverter.ModelUnitsToPointsF(((WidthUnit)cell.GetActualBottomMargin()).Value))
                + " " + _htmlStyleHelper.GetHtmlSizeInPoints(_unitConverter.ModelUnitsToPointsF(((WidthUnit)cell.GetActualLeftMargin()).Value));
        }

        /// <summary>
        /// A width is emitted only when the cell's properties say a preferred width is in use.
        /// </summary>
        private void AddWidthIfNeeded(StringBuilder styleDefinition, TableCell cell)
        {
            if (!cell.Properties.UsePreferredWidth)
            {
                return;
            }

            int numeralValue = ((WidthUnit)cell.PreferredWidth).Value;

            // For model-unit widths, the left and right margins are subtracted, so the CSS width
            // excludes the padding emitted above. For example, a width of 1440 with margins of 108
            // and 108 gives 1224. Widths of other unit types pass through unchanged.
            if (((WidthUnit)cell.PreferredWidth).Type == WidthUnitType.ModelUnits)
            {
                numeralValue -= ((WidthUnit)cell.GetActualLeftMargin()).Value + ((WidthUnit)cell.GetActualRightMargin()).Value;
            }

            string htmlWidth = _context.ConvertWidthUnitToPixels(((WidthUnit)cell.PreferredWidth).Type, numeralValue);
            // A null or empty conversion result means no width declaration is written.
            if (string.IsNullOrEmpty(htmlWidth))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "width", htmlWidth);
        }

        private void AddBackgroundIfNeeded(StringBuilder styleDefinition, TableCell cell)
        {
            // The shading is looked up in the document cache by the cell's index and resolved to
            // an actual color. An empty color writes no background.
            Color background = _documentModel.Cache.ShadingInfoCache[cell.ShadingInfoIndex]
                .CalculateActualColor(_documentModel);
            if (DXColor.IsEmpty(background))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "background-color", HtmlConvert.ToHtml(background));
        }

        private static void AddVerticalAlignmentIfNeeded(StringBuilder styleDefinition, TableCell cell)
        {
            // A Center alignment writes no declaration. Every other value is mapped through
            // HtmlHelper.
            if (cell.VerticalAlignment == VerticalAlignment.Center)
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "vertical-align", HtmlHelper.GetHtmlVerticalAlignment(cell.VerticalAlignment));
        }

        private void CustomizeDisplayOfWhiteSpacesIfNeeded(StringBuilder styleDefinition, TableCell cell)
        {
            // The white-space declaration is written only for cells marked NoWrap.
            if (!cell.NoWrap)
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "white-space", "nowrap");
        }
    }
}
