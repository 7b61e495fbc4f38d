/*
 * Renders table cell borders as absolutely positioned HTML div elements, one div per border side,
 * placed relative to the parent rectangle given at construction. It serves only the table-border
 * callbacks. Row and anchor visibility checks always answer true, and corners produce no output.
 * ExportTableBorder turns each border view into a styled div written through the context's HTML
 * writer. Every general document-layout export method throws NotImplementedException. Geometry
 * arrives in model units and is converted to pixel strings by the context before it goes into the
 * CSS.
 */
using System;
using System.Drawing;
using System.Text;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Export.Web;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Layout.TableLayout;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Layout.Export;
using DevExpress.XtraRichEdit.Utils;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;
using FormatProviders.Xbrl.Export.InlineXbrl.Infrastructure;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal sealed class TableBordersExporter : IDocumentLayoutExporter, ITableBorderExporter
    {
        /// <summary>
        /// Cached from the context so every div is written to the same HTML stream the rest of the
        /// export uses.
        /// </summary>
        private readonly IHtmlWriter _writer;
        private readonly InlineXbrlExportingContext _context;
        /// <summary>
        /// Origin subtracted from every cell bound, so the left and top values are offsets inside
        /// the containing element rather than page coordinates.
        /// </summary>
        private readonly Rectangle _parentRect;

        /// <summary>
        /// The context must be non-null; the writer is taken from it once here rather than on every
        /// border.
        /// </summary>
        public TableBordersExporter(InlineXbrlExportingContext context, Rectangle parentRect)
        {
            Ensure.That(context, nameof(context)).IsNotNull();
            _writer = context.Writer;
            _context = context;
            _parentRect = parentRect;
        }

        #region ITableBorderExporter Members
        /// <summary>
        /// No filtering: every row is treated as visible, so the layout engine asks for borders of
        /// all rows.
        /// </summary>
        public bool IsTableRowVisible(TableRowViewInfoBase row)
        {
            return true;
        }
        /// <summary>
        /// Every cell anchor is treated as visible, so borders are requested for all of them.
        /// </summary>
        public bool IsAnchorVisible(ITableCellVerticalAnchor anchor)
        {
            return true;
        }

        public void ExportTableBorder(TableBorderViewInfoBase borderView, Rectangle cellBounds)
        {
            // A border with no type or a missing border produces no div at all, not an empty one.
            if (borderView.BorderType == BorderTypes.None || borderView.Border.IsMissing())
                return;
            // One converter is used for positions, sizes and the border width, so all values share
            // the same pixel scaling.
            Func<int, string> pixelConverter = _context.ConvertModelUnitsToPixels;
            int borderWidth = borderView.Border.GetBorderWidth();
            string width = pixelConverter(borderWidth);
            Color color = borderView.Border.GetColor(_context.DocumentModel);
            // An empty colour falls back to the CSS system colour keyword windowtext instead of an
            // HTML colour code.
            string colorString = DXColor.IsEmpty(color) ? "windowtext" : HtmlConvert.ToHtml(color);
            string borderStyle = GetHtmlBorderStyle(borderView.Border.Style);
            // Width, colour and style are joined with spaces into a CSS border shorthand value,
            // reused for whichever side is drawn below.
            string borderProperty = width + " " + colorString + " " + borderStyle;

            // Style properties are collected in the builder and attached as one style attribute
            // before the tag is closed.
            _writer.StartTag("div");
            var builder = new StringBuilder();
            StyleHelper.AppendProperty(builder, "position", "absolute");
            // A fixed z-index stacks border divs consistently against other absolutely positioned
            // content.
            StyleHelper.AppendProperty(builder, "z-index", Constants.ZIndex.CellBorder.ToInvariant());
            // Only the exact flag combinations Left|Right and Top|Bottom add geometry. Any other
            // BorderType value leaves just position and z-index in the style.
            switch (borderView.BorderType)
            {
                // Vertical border. HasStartCorner selects the left edge of the cell, HasEndCorner
                // the right edge; with neither, no geometry or border property is added.
                case BorderTypes.Left | BorderTypes.Right:
                    {
                        if (borderView.HasStartCorner)
                        {
                            //Left border of a cell
                            StyleHelper.AppendProperty(builder, "left", pixelConverter(cellBounds.Left - _parentRect.Left));
                            // The top is lifted by the border width so it meets the horizontal
                            // border above. Example: cell Top 200, parent Top 50, width 15 gives
                            // 135 model units before conversion.
                            StyleHelper.AppendProperty(builder, "top", pixelConverter(cellBounds.Top - _parentRect.Top - borderWidth));
                            StyleHelper.AppendProperty(builder, "width", width);
                            // A vertical border spans the full cell height, and its width equals
                            // the border width.
                            StyleHelper.AppendProperty(builder, "height", pixelConverter(cellBounds.Height));
                            StyleHelper.AppendProperty(builder, "border-left", borderProperty);
                        }
                        else if (borderView.HasEndCorner)
                        {
                            //Right border of a cell
                            StyleHelper.AppendProperty(builder, "left", pixelConverter(cellBounds.Right - _parentRect.Left));
                            // Same vertical placement as the left border; only the x offset
                            // differs, taken from cellBounds.Right.
                            StyleHelper.AppendProperty(builder, "top", pixelConverter(cellBounds.Top - _parentRect.Top - borderWidth));
                            StyleHelper.AppendProperty(builder, "width", width);
                            StyleHelper.AppendProperty(builder, "height", pixelConverter(cellBounds.Height));
                            StyleHelper.AppendProperty(builder, "border-right", borderProperty);
                        }

                        break;
                    }
                // Horizontal border. HasStartCorner draws the top edge and HasEndCorner the bottom
                // edge.
                case BorderTypes.Top | BorderTypes.Bottom:
                    {
                        if (borderView.HasStartCorner)
                        {
                            //Top border of a cell
                            StyleHelper.AppendProperty(builder, "left", pixelConverter(cellBounds.Left - _parentRect.Left));
                            // The top edge sits one border width above the cell top, matching the
                            // vertical borders' offset.
                            StyleHelper.AppendProperty(builder, "top", pixelConverter(cellBounds.Top - _parentRect.Top - borderWidth));
                            StyleHelper.AppendProperty(builder, "width", pixelConverter(cellBounds.Width));
                            // For horizontal borders the roles swap: width is the cell width, and
                            // height is the border thickness.
                            StyleHelper.AppendProperty(builder, "height", width);
                            StyleHelper.AppendProperty(builder, "border-top", borderProperty);
                        }
                        else if (borderView.HasEndCorner)
                        {
                            //Bottom border of a cell
                            StyleHelper.AppendProperty(builder, "left", pixelConverter(cellBounds.Left - _parentRect.Left));
                            // Example: cell Bottom 400, parent Top 50, width 15 gives 335 model
                            // units, so the bottom border ends at the cell's bottom edge.
                            StyleHelper.AppendProperty(builder, "top", pixelConverter(cellBounds.Bottom - _parentRect.Top - borderWidth));
                            StyleHelper.AppendProperty(builder, "width", pixelConverter(cellBounds.Width));
                            StyleHelper.AppendProperty(builder, "height", width);
                            StyleHelper.AppendProperty(builder, "border-bottom", borderProperty);
                        }
                        break;
                    }
            }
            _writer.AddAttribute("style", builder.ToString());
            // The div has no content; EndFullTag closes it right after the style attribute is
            // added.
            _writer.EndFullTag();
        }
        /// <summary>
        /// Corners produce no output; adjoining border divs are extended by the border width
        /// instead.
        /// </summary>
        public void ExportTableBorderCorner(CornerViewInfoBase corner, int x, int y)
        {
        }

        #endregion
        #region IDocumentLayoutExporter Members
        /// <summary>
        /// This exporter is used only through the border callbacks; any general layout export call
        /// throws.
        /// </summary>
        public void ExportPage(Page page) => throw new NotImplementedException();
        public void ExportSubPage(Page page) => throw new NotImplementedException();
        public void ExportParagraphFramePage(Page page, RectangleF pageClipBounds, bool exportContent) => throw new NotImplementedException();
        public void ExportPageArea(PageArea pageArea) => throw new NotImplementedException();
        public void ExportColumn(Column column) => throw new NotImplementedException();
        public void ExportRow(Row row) => throw new NotImplementedException();
        public void ExportTextBox(TextBox box) => throw new NotImplementedException();
        public void ExportSpecialTextBox(SpecialTextBox box) => throw new NotImplementedException();
        public void ExportLayoutDependentTextBox(LayoutDependentTextBox box) => throw new NotImplementedException();
        public void ExportHyphenBox(HyphenBox box) => throw new NotImplementedException();
        public void ExportInlinePictureBox(InlinePictureBox box) => throw new NotImplementedException();
        public void ExportSpaceBox(Box box) => throw new NotImplementedException();
        public void ExportZeroWidthSpaceBox(ZeroWidthSpaceBox box) => throw new NotImplementedException();
        public void ExportTabSpaceBox(TabSpaceBox box) => throw new NotImplementedException();
        public void ExportNumberingListBox(NumberingListBox box) => throw new NotImplementedException();
        public void ExportLineBreakBox(LineBreakBox box) => throw new NotImplementedException();
        public void ExportPageBreakBox(PageBreakBox box) => throw new NotImplementedException();
        public void ExportColumnBreakBox(ColumnBreakBox box) => throw new NotImplementedException();
        public void ExportParagraphMarkBox(ParagraphMarkBox box) => throw new NotImplementedException();
        public void ExportSectionMarkBox(SectionMarkBox box) => throw new NotImplementedException();
        public void ExportLineNumberBox(LineNumberBox box) => throw new NotImplementedException();
        public void ExportUnderlineBox(Row row, UnderlineBox underlineBox) => throw new NotImplementedException();
        public void ExportStrikeoutBox(Row row, UnderlineBox strikeoutBox) => throw new NotImplementedException();
        public void ExportErrorBox(ErrorBox errorBox) => throw new NotImplementedException();
        public void ExportBookmarkStartBox(VisitableDocumentIntervalBox box) => throw new NotImplementedException();
        public void ExportBookmarkEndBox(VisitableDocumentIntervalBox box) => throw new NotImplementedException();
        public void ExportCommentStartBox(VisitableDocumentIntervalBox box) => throw new NotImplementedException();
        public void ExportCommentEndBox(VisitableDocumentIntervalBox box) => throw new NotImplementedException();
        public void ExportTableCell(TableCellViewInfo cell) => throw new NotImplementedException();
        public void ExportTableRow(TableRowViewInfoBase row) => throw new NotImplementedException();
        public void ExportCustomMarkBox(CustomMarkBox box) => throw new NotImplementedException();
        public void ExportCustomRunBox(CustomRunBox box) => throw new NotImplementedException();
        public void ExportSeparatorBox(SeparatorBox box) => throw new NotImplementedException();
        public void ExportFloatingObjectBox(DrawingObjectBox box) => throw new NotImplementedException();
        public void ExportParagraphFrameBox(ParagraphFrameBox box) => throw new NotImplementedException();
        public void ExportDataContainerRunBox(DataContainerRunBox box) => throw new NotImplementedException();
        public void ExportCheckBox(CheckBox box) => throw new NotImplementedException();
        public void ExportSoftHyphenBox(SoftHyphenBox box) => throw new NotImplementedException();
        public void ExportDeletedTextMarkBox(DeletedTextMarkBox box) => throw new NotImplementedException();
        public void ExportNonBreakingHyphenBox(NonBreakingHyphenBox box) => throw new NotImplementedException();
        public void ExportNoteSeparatorBox(NoteSeparatorBox box) => throw new NotImplementedException();
        public void ExportNoteContinuationSeparatorBox(NoteContinuationSeparatorBox box) => throw new NotImplementedException();
        public void ExportFloatingTableBox(FloatingTableBox box) => throw new NotImplementedException();
        public void ExportFootnoteReferenceBox(FootnoteReferenceBox box) => throw new NotImplementedException();
        public void ExportEndnoteReferenceBox(EndnoteReferenceBox box) => throw new NotImplementedException();

        #endregion

        /// <summary>
        /// Only five styles map to their own CSS keyword; every other BorderLineStyle value becomes
        /// solid.
        /// </summary>
        private static string GetHtmlBorderStyle(BorderLineStyle borderStyle)
        {
            switch (borderStyle)
            {
                case BorderLineStyle.Dotted:
                    return "dotted";
                case BorderLineStyle.Dashed:
                    return "dashed";
                case BorderLineStyle.Double:
                    return "double";
                case BorderLineStyle.Inset:
                    return "inset";
                case BorderLineStyle.Outset:
                    return "outset";
                default:
                    return "solid";
            }
        }
    }
}
