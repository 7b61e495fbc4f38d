// Stands in for DevExpress RichEdit's public layout API (DevExpress.XtraRichEdit.API.Layout): layout
// elements and the page painter the editor draws pages with; the WPF pens and brushes it takes are
// in DevExpress.Xpf.RichEdit. Nothing
// here lays out or draws a page; the painter's calls do nothing unless an override does.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit.API.Layout
{
    public enum LayoutType
    {
        Page, PageArea, Column, Row, PlainTextBox, CharacterBox, Header, Footer, TextBox, Comment,
        FootnoteContentElement, EndNoteContentElement, Table, TableRow, TableCell, FloatingObjectAnchorBox,
        FloatingPicture, InlinePictureBox, ParagraphMarkBox, SectionBreakBox, PageBreakBox, ColumnBreakBox,
        LineBreakBox, TabSpaceBox, SpaceBox, HyphenBox, NumberingListMarkBox, BookmarkStartBox, BookmarkEndBox
    }

    /// <summary>An element of the laid-out document.</summary>
    public abstract class LayoutElement
    {
        public LayoutElement Parent { get; set; }
        public Rectangle Bounds { get; set; }
        public abstract LayoutType Type { get; }
        public T GetParentByType<T>() where T : LayoutElement
        {
            for (var element = Parent; element != null; element = element.Parent)
                if (element is T t)
                    return t;
            return null;
        }
    }

    public abstract class RangedLayoutElement : LayoutElement
    {
        public FixedRange Range { get; set; }
    }

    public class PlainTextBox : RangedLayoutElement
    {
        public override LayoutType Type => LayoutType.PlainTextBox;
        public string Text { get; set; }
    }

    public class CharacterBox : RangedLayoutElement
    {
        public override LayoutType Type => LayoutType.CharacterBox;
        public string Text { get; set; }
    }

    public class LayoutRow : RangedLayoutElement
    {
        public override LayoutType Type => LayoutType.Row;
        public List<PlainTextBox> Boxes { get; } = new List<PlainTextBox>();
    }

    public class LayoutTableCell : RangedLayoutElement
    {
        public override LayoutType Type => LayoutType.TableCell;
        public LayoutTableCellBorders Borders { get; } = new LayoutTableCellBorders();
        public int ColumnSpan { get; set; } = 1;
        public List<LayoutRow> Rows { get; } = new List<LayoutRow>();
    }

    public class LayoutTableCellBorders
    {
        public LayoutBorder Left { get; } = new LayoutBorder();
        public LayoutBorder Top { get; } = new LayoutBorder();
        public LayoutBorder Right { get; } = new LayoutBorder();
        public LayoutBorder Bottom { get; } = new LayoutBorder();
    }

    public class LayoutBorder
    {
        public TableBorderLineStyle Style { get; set; }
        public int Thickness { get; set; }
    }

    public class LayoutTableRow : LayoutElement
    {
        public override LayoutType Type => LayoutType.TableRow;
        public List<LayoutTableCell> TableCells { get; } = new List<LayoutTableCell>();
    }

    public class LayoutTable : RangedLayoutElement
    {
        public override LayoutType Type => LayoutType.Table;
        public List<LayoutTableRow> TableRows { get; } = new List<LayoutTableRow>();
    }

    public class LayoutPage : LayoutElement
    {
        public override LayoutType Type => LayoutType.Page;
        public int Index { get; set; }

        public FixedRange MainContentRange { get; set; }
    }

    /// <summary>The pages of the editor's current layout.</summary>
    public class DocumentLayout
    {
        private readonly List<LayoutPage> _pages = new List<LayoutPage>();

        public LayoutPage GetPage(int pageIndex) => pageIndex >= 0 && pageIndex < _pages.Count ? _pages[pageIndex] : null;
        /// <summary>
        /// Only a page itself gives its index here, and any other element gives -1. DevExpress
        /// finds the page that holds the element.
        /// </summary>
        public int GetPageIndex(LayoutElement element) => element is LayoutPage page ? page.Index : -1;
        /// <summary>
        /// Always null here, as is the generic overload below, while DevExpress returns the layout
        /// element found at that position.
        /// </summary>
        public RangedLayoutElement GetElement(DocumentPosition position, LayoutType type) => null;

        /// <summary>The character boxes of a text box; with no layout here, one box over the whole text.</summary>
        public IList<CharacterBox> Split(PlainTextBox plainTextBox) =>
            new List<CharacterBox> { new CharacterBox { Range = plainTextBox.Range, Bounds = plainTextBox.Bounds, Text = plainTextBox.Text, Parent = plainTextBox.Parent } };
        public T GetElement<T>(DocumentPosition position) where T : LayoutElement => null;
        /// <summary>
        /// Returns null here, and EndUpdateDocument does nothing. In DevExpress it gives the
        /// sub-document the element belongs to, for editing.
        /// </summary>
        public SubDocument BeginUpdateDocument(LayoutElement element) => null;
        public void EndUpdateDocument(SubDocument document) { }
    }

    public class HitTestResult
    {
        public LayoutElement LayoutElement { get; set; }
    }

    /// <summary>What the painter draws on; the calls draw nothing here.</summary>
    public class GraphicsCanvas
    {
        public void DrawLine(RichEditPen pen, Point start, Point end, DocumentLayoutUnit unit) { }
        public void DrawLines(RichEditPen pen, Point[] points, DocumentLayoutUnit unit) { }
        public void DrawImage(Image image, Rectangle bounds, DevExpress.XtraPrinting.ImageSizeMode sizeMode) { }
        public void FillRectangle(RichEditBrush brush, Rectangle rect, DocumentLayoutUnit unit) { }
    }

    /// <summary>Draws one page: the editor calls one method per element, each overridable.</summary>
    public class PagePainter
    {
        public GraphicsCanvas Canvas { get; } = new GraphicsCanvas();
        internal DevExpress.XtraRichEdit.Layout.Export.DocumentLayoutExporter Exporter { get; set; }

        /// <summary>
        /// In DevExpress the base Draw methods draw their element, so an override that calls base
        /// still draws it. Here the base call draws nothing.
        /// </summary>
        public virtual void DrawTable(LayoutTable table) { }
        public virtual void DrawRow(LayoutRow row) { }
        public virtual void DrawPlainTextBox(PlainTextBox plainTextBox) { }
        public virtual void DrawSpaceBox(PlainTextBox spaceBox) { }
        public virtual void DrawLineBreakBox(PlainTextBox lineBreakBox) { }
        public virtual void DrawParagraphMarkBox(PlainTextBox paragraphMarkBox) { }
        public virtual void DrawSectionBreakBox(PlainTextBox sectionBreakBox) { }
        public virtual void DrawPageBreakBox(PlainTextBox pageBreakBox) { }
        public virtual void DrawColumnBreakBox(PlainTextBox columnBreakBox) { }
        public virtual void DrawHyphenBox(PlainTextBox hyphen) { }
        public virtual void DrawSoftHyphenBox(PlainTextBox softHyphen) { }
        public virtual void DrawNonBreakingHyphenBox(PlainTextBox nonBreakingHyphenBox) { }
        public virtual void DrawTabSpaceBox(PlainTextBox tabSpaceBox) { }
        public virtual void DrawPageNumberBox(PlainTextBox pageNumberBox) { }
    }

    public class BeforePagePaintEventArgs : EventArgs
    {
        public BeforePagePaintEventArgs(LayoutPage page)
        {
            Page = page;
        }

        public LayoutPage Page { get; }
        public PagePainter Painter { get; set; }
    }

    public delegate void BeforePagePaintEventHandler(object sender, BeforePagePaintEventArgs e);
}

namespace DevExpress.Xpf.RichEdit
{
    public enum RichEditDashStyle { Solid, Dash, Dot, DashDot, DashDotDot }

    public class RichEditPen
    {
        public RichEditPen(System.Windows.Media.Color color)
        {
            Color = color;
        }

        public RichEditPen(System.Windows.Media.Color color, int thickness)
        {
            Color = color;
            Thickness = thickness;
        }

        public System.Windows.Media.Color Color { get; set; }
        public int Thickness { get; set; } = 1;
        public RichEditDashStyle DashStyle { get; set; }
    }

    public class RichEditBrush
    {
        public RichEditBrush(System.Windows.Media.Color color)
        {
            Color = color;
        }

        public System.Windows.Media.Color Color { get; set; }
    }
}
