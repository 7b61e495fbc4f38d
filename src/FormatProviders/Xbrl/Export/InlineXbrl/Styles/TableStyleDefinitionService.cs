/*
 * Builds the inline CSS for a whole table, appending border mode, layout mode, preferred width,
 * background colour and alignment in that order, then trimming the result. Unit conversion and
 * size formatting come from the legacy exporting context captured in the constructor. The logger
 * is used only to report a layout type the switch does not handle.
 */
using System;
using System.Drawing;
using System.Text;
using Common.Extensions;
using DevExpress.Office;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit.Export.Html;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using Prism.Logging;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class TableStyleDefinitionService : ITableStyleDefinitionService
    {
        private readonly ILoggerFacade _logger;
        private readonly LegacyInlineXbrlExportingContext _context;

        private readonly DocumentModel _documentModel;
        private readonly DocumentModelUnitConverter _unitConverter;
        private readonly HtmlStyleHelper _htmlStyleHelper;

        public TableStyleDefinitionService(ILoggerFacade logger, LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(logger, nameof(logger)).IsNotNull();
            Ensure.That(context, nameof(context)).IsNotNull();

            _logger = logger;
            _context = context;

            _documentModel = context.PieceTable.DocumentModel;
            _unitConverter = context.UnitConverter;
            _htmlStyleHelper = context.HtmlStyleHelper;
        }

        public string GetTableStyle(Table table, int sectionContentWidth)
        {
            var styleDefinition = new StringBuilder();

            AddBorder(styleDefinition, table);
            AddLayoutMode(styleDefinition, table);
            AddPreferredWidthIfNeeded(styleDefinition, table, sectionContentWidth);
            AddBackgroundColorIfNeeded(styleDefinition, table);
            AddTableAlignmentIfNeeded(styleDefinition, table);

            return styleDefinition.ToString()
                .Trim();
        }

        private void AddBorder(StringBuilder styleDefinition, Table table)
        {
            // With zero cell spacing the borders are collapsed. Any other spacing is written as
            // border-spacing after conversion to pixels.
            if (table.CellSpacing.Value == 0)
            {
                StyleHelper.AppendProperty(styleDefinition, "border-collapse", "collapse");
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "border-spacing", _context.ConvertWidthUnitToPixels(table.CellSpacing));
        }

        private void AddLayoutMode(StringBuilder styleDefinition, Table table)
        {
            // Fixed and Autofit tables both get table-layout fixed. Any other value is logged and
            // adds no declaration.
            switch (table.TableLayout)
            {
                case TableLayoutType.Fixed:
                case TableLayoutType.Autofit:
                    StyleHelper.AppendProperty(styleDefinition, "table-layout", "fixed");
                    break;

                default:
                    _logger.Error($"Unknown '{table.TableLayout}' table layout mode");
                    break;
            }
        }

        private void AddPreferredWidthIfNeeded(StringBuilder styleDefinition, Table table, int sectionContentWidth)
        {
            var prefWidth = table.PreferredWidth;
            var tableIndent = table.TableIndent;
            Func<int, int> toPixels = _unitConverter.ModelUnitsToPixels;

            // The width is left out when it is zero, or when it is in model units and, in pixels
            // together with any model-unit indent, is larger than sectionContentWidth. For
            // example, an indent of 20 px plus a width of 600 px against 610 gives 620, so no
            // width is written. Widths of any other type are not checked against the section.
            if (prefWidth.Value == 0 ||
                (prefWidth.Type == WidthUnitType.ModelUnits &&
                 (tableIndent.Type == WidthUnitType.ModelUnits
                     ? toPixels(tableIndent.Value) + toPixels(prefWidth.Value) > sectionContentWidth
                     : toPixels(prefWidth.Value) > sectionContentWidth)))
            {
                return;
            }

            var preferredWidthInPx = _context.ConvertWidthUnitToPixels(prefWidth);

            StyleHelper.AppendProperty(styleDefinition, "width", preferredWidthInPx);
        }

        private void AddBackgroundColorIfNeeded(StringBuilder styleDefinition, Table table)
        {
            // The shading cache is consulted only when the table's own properties set a shading
            // index. Even then an empty colour writes nothing.
            if (!table.TableProperties.Info.UseShadingInfoIndex)
            {
                return;
            }

            var color = GetActualBackgroundColor(table);

            if (DXColor.IsEmpty(color))
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "background-color",
                HtmlConvert.ToHtml(color));
        }

        private Color GetActualBackgroundColor(Table table) =>
            _documentModel.Cache.ShadingInfoCache[table.ShadingInfoIndex].CalculateActualColor(_documentModel);

        private void AddTableAlignmentIfNeeded(StringBuilder styleDefinition, Table table)
        {
            // Centred tables get auto margins on both sides and right-aligned tables float right.
            // Left and any other alignment fall back to using the indent as margin-left.
            switch (table.GetAlignment())
            {
                case TableRowAlignment.Center:
                    StyleHelper.AppendProperty(styleDefinition, "margin-left", "auto");
                    StyleHelper.AppendProperty(styleDefinition, "margin-right", "auto");
                    break;

                case TableRowAlignment.Right:
                    StyleHelper.AppendProperty(styleDefinition, "float", "right");
                    break;

                case TableRowAlignment.Left:
                default:
                    AddMarginLeftIfNeeded(styleDefinition, table);
                    break;
            }
        }

        private void AddMarginLeftIfNeeded(StringBuilder styleDefinition, Table table)
        {
            var marginLeftInPts = ConvertWidthUnitToPointsF(table.TableIndent);

            // A zero indent, including any unit type the converter maps to 0, adds no margin.
            if (marginLeftInPts == 0)
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "margin-left", _htmlStyleHelper.GetHtmlSizeInPoints(marginLeftInPts));
        }

        /// <summary>
        /// Fiftieths are divided by 50, so 5000 yields 100, and model units go through the unit
        /// converter. Any other unit type yields 0.
        /// </summary>
        private float ConvertWidthUnitToPointsF(WidthUnit widthUnit)
        {
            switch (widthUnit.Type)
            {
                case WidthUnitType.FiftiethsOfPercent:
                    return widthUnit.Value / 50;

                case WidthUnitType.ModelUnits:
                    return _unitConverter.ModelUnitsToPointsF(widthUnit.Value);

                default:
                    return 0;
            }
        }
    }
}
