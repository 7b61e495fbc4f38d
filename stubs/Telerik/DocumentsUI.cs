// Stands in for Telerik UI for WPF (not served by any registry here): the layout boxes, UI layers
// and editor presenters of Telerik.Windows.Documents, holding the element they stand for; no
// layout is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.Layout
{
    /// <summary>A layout element is a node too, so a box can stand where an element is looked at.</summary>
    public class LayoutElement : DocumentElement
    {
        public RectangleF BoundingRectangle { get; set; }
        public SizeF Size => BoundingRectangle.Size;
        public PointF Location => BoundingRectangle.Location;
    }

    public class LayoutBox : LayoutElement
    {
        public LayoutBox(DocumentElement associatedDocumentElement)
        {
            AssociatedDocumentElement = associatedDocumentElement;
        }

        public DocumentElement AssociatedDocumentElement { get; }
        public virtual bool IsFormattingSymbol => false;
        public new LayoutBox Parent { get; set; }
        public new IList<LayoutBox> Children { get; } = new List<LayoutBox>();
        public RectangleF ControlBoundingRectangle => BoundingRectangle;
        public int PageIndex { get; set; }
    }

    public class InlineLayoutBox : LayoutBox
    {
        public InlineLayoutBox(Inline inline) : base(inline) { }

        public Inline AssociatedInline => (Inline)AssociatedDocumentElement;
        public int PositionsCountInBox => AssociatedInline is Span span ? (span.Text ?? string.Empty).Length : 1;
    }

    public class SpanLayoutBox : InlineLayoutBox
    {
        public SpanLayoutBox(Inline inline) : base(inline) { }

        public Span AssociatedSpan => AssociatedInline as Span;
        public string Text => AssociatedSpan?.Text;
    }

    /// <summary>The box of a formatting symbol (paragraph end, tab, cell end).</summary>
    public class FormattingSymbolLayoutBox : SpanLayoutBox
    {
        public const string ENTER = "\u00B6";
        public const string TAB = "\u2192";
        public const string END_OF_CELL_SYMBOL_VISUAL = "\u00A4";

        public FormattingSymbolLayoutBox(Span span, string symbol) : base(span)
        {
            Symbol = symbol;
        }

        public string Symbol { get; }
        public new string Text => Symbol;
        public bool IsParagraphSymbol => Symbol == ENTER;
        public override bool IsFormattingSymbol => true;
    }

    /// <summary>The fonts installed on the machine.</summary>
    public static class FontManager
    {
        public static IEnumerable<System.Windows.Media.FontFamily> GetRegisteredFonts() => System.Windows.Media.Fonts.SystemFontFamilies.OrderBy(f => f.Source);
    }

    public class ParagraphLayoutBox : LayoutBox
    {
        public ParagraphLayoutBox(Paragraph paragraph) : base(paragraph) { }

        public PointF LayoutOffset => BoundingRectangle.Location;

        public Paragraph AssociatedParagraph => (Paragraph)AssociatedDocumentElement;
    }

    public class TableCellLayoutBox : LayoutBox
    {
        public TableCellLayoutBox(TableCell cell) : base(cell) { }

        public TableCell AssociatedTableCell => (TableCell)AssociatedDocumentElement;
    }

    public class TableRowLayoutBox : LayoutBox
    {
        public TableRowLayoutBox(TableRow row) : base(row) { }

        public TableRow AssociatedTableRow => (TableRow)AssociatedDocumentElement;
    }

    public class TableLayoutBox : LayoutBox
    {
        public TableLayoutBox(Table table) : base(table) { }

        public Table AssociatedTable => (Table)AssociatedDocumentElement;
    }

    public class SectionLayoutBox : LayoutBox
    {
        public SectionLayoutBox(Section section) : base(section) { }

        public Section AssociatedSection => (Section)AssociatedDocumentElement;
        public int ChildIndex { get; set; }
    }

    public class DocumentLayoutBox : LayoutBox
    {
        public DocumentLayoutBox(RadDocument document) : base(document) { }
    }
}

namespace Telerik.Windows.Documents.UI
{
    public enum DocumentEditorType
    {
        Main,
        Header,
        Footer,
        Comment,
        Note,

        // Named by 032's commands, which check the editor type against them.
        TablesView,
        EntityView,
        TableEditor,
        FooterEditor,
        ActiveDocument,
        Snapshot
    }

    public interface IDocumentEditorPresenter
    {
        RadDocument Document { get; }
        void UpdateLayout();
        void RecreateUI();
        DocumentPosition GetDocumentPositionFromViewPoint(Point point);
    }

    /// <summary>Shows nothing; holds the document and hands back its first position.</summary>
    public class DocumentPresenterBase : Control, IDocumentEditorPresenter
    {
        public RadDocument Document { get; set; }

        /// <summary>
        /// The body is empty here, so nothing is rebuilt. Telerik's presenter recreates its visual
        /// content when this is called.
        /// </summary>
        public virtual void RecreateUI() { }

        /// <summary>
        /// The point is ignored here, and any non-null document gives a new position on it.
        /// Telerik's presenter works out the position under the given point from its layout.
        /// </summary>
        public DocumentPosition GetDocumentPositionFromViewPoint(Point point) => Document == null ? null : new DocumentPosition(Document);

        void IDocumentEditorPresenter.UpdateLayout() => UpdateLayout();
    }

    public class DocumentPrintLayoutPresenter : DocumentPresenterBase
    {
    }

    public class HeaderFooterPresenterBase : DocumentPresenterBase
    {
        public void InvalidateBody() => InvalidateVisual();
    }

    public class BeforePagePaintEventArgs : EventArgs
    {
        public int PageIndex { get; set; }
        public Canvas Canvas { get; set; }
    }
}

namespace Telerik.Windows.Documents.UI.Layers
{
    public interface IUILayer
    {
        string Name { get; }
        UIElement Container { get; }
        void UpdateUIViewPortChanged(UILayerUpdateContext context);
        void Clear();
    }

    public interface IUILayerContainer
    {
        UILayerCollection UILayers { get; }
    }

    public class UILayerCollection : List<IUILayer>
    {
        public IUILayer GetLayerByName(string name) => this.FirstOrDefault(l => l.Name == name);

        public void AddAfter(string name, IUILayer layer)
        {
            var index = FindIndex(l => l.Name == name);
            Insert(index < 0 ? Count : index + 1, layer);
        }

        public void AddBefore(string name, IUILayer layer)
        {
            var index = FindIndex(l => l.Name == name);
            Insert(index < 0 ? 0 : index, layer);
        }

        public void Remove(string name) => RemoveAll(l => l.Name == name);
    }

    public class UILayerUpdateContext
    {
        public RadDocument Document { get; set; }
        public Rect ViewPort { get; set; }
        public IEnumerable<Telerik.Windows.Documents.Layout.LayoutBox> VisibleLayoutBoxes { get; set; } = Enumerable.Empty<Telerik.Windows.Documents.Layout.LayoutBox>();

        public IEnumerable<Telerik.Windows.Documents.Layout.LayoutBox> GetVisibleLayoutBoxes() => VisibleLayoutBoxes;

        public IEnumerable<T> GetVisibleLayoutBoxes<T>() where T : Telerik.Windows.Documents.Layout.LayoutBox => VisibleLayoutBoxes.OfType<T>();
    }

    public static class DefaultUILayers
    {
        public const string AdornerLayer = "AdornerLayer";
        public const string HeaderFooterLayer = "HeaderFooterLayer";
        public const string TableColumnBordersResizeLayer = "TableColumnBordersResizeLayer";
        public const string TableRowBordersResizeLayer = "TableRowBordersResizeLayer";
        public const string SelectionLayer = "SelectionLayer";
        public const string TextDecorationsLayer = "TextDecorationsLayer";
    }

    public abstract class UILayerBase : IUILayer
    {
        private readonly Canvas _container = new Canvas();

        public abstract string Name { get; }
        public virtual UIElement Container => _container;
        public IDocumentEditorPresenter Presenter { get; set; }
        public RadDocument Document => Presenter?.Document;

        /// <summary>Draws the layer afresh for the boxes in view.</summary>
        public void UpdateUIViewPortChanged(UILayerUpdateContext context)
        {
            Clear();
            UpdateUIViewPortOverride(context);
        }

        public virtual void UpdateUIViewPortOverride(UILayerUpdateContext context) { }

        public virtual void Clear() => _container.Children.Clear();

        protected Canvas Canvas => _container;
    }

    public abstract class DecorationUILayerBase : UILayerBase
    {
        protected void AddDecorationElement(UIElement element) => Canvas.Children.Add(element);
    }

    public class UILayersBuilder
    {
        public const string TableResizeLayerName = "TableResizeLayer";
        public const string TextDecorationsLayerName = "TextDecorationsLayer";
        public const string SelectionLayerName = "SelectionLayer";
        public const string CommentsLayerName = "CommentsLayer";

        public void BuildUILayers(IUILayerContainer uiLayerContainer) => BuildUILayersOverride(uiLayerContainer);

        /// <summary>
        /// The base adds no layers here. Telerik's builder adds the editor's default UI layers.
        /// </summary>
        protected virtual void BuildUILayersOverride(IUILayerContainer uiLayerContainer) { }
    }
}
