// Stands in for Telerik UI for WPF (not served by any registry here): the document model of
// Telerik.Windows.Documents.Model as a plain tree of elements (document, sections, blocks,
// inlines, tables, annotation ranges) that holds what is set on it; no layout or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model.Styles;
using Telerik.Windows.Documents.Selection;

namespace Telerik.Windows.Documents.Model
{
    /// <summary>A node of the document tree.</summary>
    public abstract class DocumentElement
    {
        protected DocumentElement()
        {
            Children = new DocumentElementCollection(this);
        }

        public DocumentElement Parent { get; internal set; }

        public DocumentElementCollection Children { get; }

        public virtual RadDocument Document => Parent?.Document;

        public StyleDefinition Style { get; set; }

        public string StyleName { get; set; }

        public object Tag { get; set; }

        public DocumentElement FirstChild => Children.FirstOrDefault();

        public DocumentElement LastChild => Children.LastOrDefault();

        public DocumentElement NextSibling => Parent == null ? null : Parent.Children.ElementAtOrDefault(Parent.Children.IndexOf(this) + 1);

        public DocumentElement PreviousSibling
        {
            get
            {
                if (Parent == null) return null;
                var index = Parent.Children.IndexOf(this);
                return index > 0 ? Parent.Children[index - 1] : null;
            }
        }

        /// <summary>The descendants of type T, depth first in document order; callers may remove what they are handed.</summary>
        public IEnumerable<T> EnumerateChildrenOfType<T>() where T : DocumentElement
        {
            foreach (var child in Children.ToList())
            {
                if (child is T match) yield return match;
                foreach (var descendant in child.EnumerateChildrenOfType<T>()) yield return descendant;
            }
        }

        public T GetParentOfType<T>() where T : DocumentElement
        {
            for (var parent = Parent; parent != null; parent = parent.Parent)
            {
                if (parent is T match) return match;
            }
            return null;
        }

        public virtual DocumentElement CreateDeepCopy()
        {
            var copy = CreateShallowCopy();
            foreach (var child in Children) copy.Children.Add(child.CreateDeepCopy());
            return copy;
        }

        public DocumentElement CreateShallowCopy()
        {
            var copy = CreateNewElementInstance();
            copy.CopyPropertiesFrom(this);
            copy.CopyContentFrom(this);
            return copy;
        }

        public void CopyPropertiesFrom(DocumentElement fromElement) => CopyPropertiesFromOverride(fromElement);

        public void CopyContentFrom(DocumentElement fromElement) => CopyContentFromOverride(fromElement);

        protected virtual void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            Style = fromElement.Style;
            StyleName = fromElement.StyleName;
            Tag = fromElement.Tag;
        }

        protected virtual void CopyContentFromOverride(DocumentElement fromElement)
        {
        }

        protected virtual DocumentElement CreateNewElementInstance() => (DocumentElement)Activator.CreateInstance(GetType());

        public void RemoveFromParent() => Parent?.Children.Remove(this);

        public virtual bool IsEmpty => Children.Count == 0;

        private LayoutBox _layoutBox;

        /// <summary>The one layout box that stands for this element.</summary>
        public LayoutBox FirstLayoutBox => _layoutBox ?? (_layoutBox = CreateLayoutBox());

        /// <summary>
        /// This cached box is also the last box, so an element never splits across lines or pages.
        /// In Telerik, an element that breaks across lines or pages has a last layout box that
        /// differs from its first.
        /// </summary>
        public LayoutBox LastLayoutBox => FirstLayoutBox;

        public IEnumerable<LayoutBox> GetAssociatedLayoutBoxes() => new[] { FirstLayoutBox };

        public RadDocument GetRootDocument() => Document;

        /// <summary>
        /// This marks the layout of the whole document invalid, not just this element's boxes.
        /// Telerik invalidates only the boxes associated with the element.
        /// </summary>
        public void InvalidateAssociatedBoxesLayout() => Document?.InvalidateLayout();

        protected virtual LayoutBox CreateLayoutBox() => new LayoutBox(this);
    }

    public class DocumentElementCollection : Collection<DocumentElement>
    {
        private readonly DocumentElement _owner;

        public DocumentElementCollection(DocumentElement owner)
        {
            _owner = owner;
        }

        public DocumentElement First => this.FirstOrDefault();
        public DocumentElement Last => this.LastOrDefault();

        public void AddRange(IEnumerable<DocumentElement> elements)
        {
            foreach (var element in elements.ToList()) Add(element);
        }

        public void AddAfter(DocumentElement after, DocumentElement element) => Insert(IndexOf(after) + 1, element);

        public void AddBefore(DocumentElement before, DocumentElement element) => Insert(IndexOf(before), element);

        protected override void InsertItem(int index, DocumentElement item)
        {
            item.Parent?.Children.Remove(item);
            item.Parent = _owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, DocumentElement item)
        {
            this[index].Parent = null;
            item.Parent = _owner;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this) item.Parent = null;
            base.ClearItems();
        }
    }

    /// <summary>A typed view of an element's children.</summary>
    public class SpecializedDocumentElementCollection<T> : IEnumerable<T> where T : DocumentElement
    {
        private readonly DocumentElement _owner;

        public SpecializedDocumentElementCollection(DocumentElement owner)
        {
            _owner = owner;
        }

        public int Count => _owner.Children.OfType<T>().Count();
        public T First => _owner.Children.OfType<T>().FirstOrDefault();
        public T Last => _owner.Children.OfType<T>().LastOrDefault();
        public T this[int index] => _owner.Children.OfType<T>().ElementAt(index);

        public void Add(T item) => _owner.Children.Add(item);
        public void AddRange(IEnumerable<T> items) { foreach (var item in items.ToList()) Add(item); }
        public void AddAfter(T after, T item) => _owner.Children.AddAfter(after, item);
        public void AddBefore(T before, T item) => _owner.Children.AddBefore(before, item);
        public void Insert(int index, T item) => _owner.Children.Insert(_owner.Children.IndexOf(this[index]), item);
        public bool Remove(T item) => _owner.Children.Remove(item);
        public bool Contains(T item) => _owner.Children.Contains(item);
        public int IndexOf(T item) => _owner.Children.OfType<T>().ToList().IndexOf(item);
        public void Clear() { foreach (var item in this.ToList()) Remove(item); }

        public IEnumerator<T> GetEnumerator() => _owner.Children.OfType<T>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SectionCollection : SpecializedDocumentElementCollection<Section>
    {
        public SectionCollection(DocumentElement owner) : base(owner) { }
    }

    public class BlockCollection : SpecializedDocumentElementCollection<Block>
    {
        public BlockCollection(DocumentElement owner) : base(owner) { }
    }

    public class InlineCollection : SpecializedDocumentElementCollection<Inline>
    {
        public InlineCollection(DocumentElement owner) : base(owner) { }
    }

    public class TableRowCollection : SpecializedDocumentElementCollection<TableRow>
    {
        public TableRowCollection(DocumentElement owner) : base(owner) { }
    }

    public class TableCellCollection : SpecializedDocumentElementCollection<TableCell>
    {
        public TableCellCollection(DocumentElement owner) : base(owner) { }
    }

    public interface IBlockContainer
    {
        BlockCollection Blocks { get; }
    }

    public enum DocumentLayoutMode
    {
        Flow,
        Paged,
        FlowNoWrap
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape,
        Rotate180,
        Rotate270
    }

    public enum RadTextAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum RadVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public enum FieldDisplayMode
    {
        Code,
        Result,
        DisplayName
    }

    public enum BorderStyle
    {
        None,
        Single,
        Dotted,
        Dashed,
        DashSmallGap,
        DashLargeGap,
        DashDotStroked,
        Double,
        Thick,
        ThreeDEmboss,
        ThreeDEngrave,
        Inset,
        Outset
    }

    public enum TableWidthUnitType
    {
        Auto,
        Fixed,
        Percent
    }

    public enum TabStopType
    {
        Left,
        Center,
        Right,
        Decimal,
        Bar,
        Clear
    }

    public enum TabStopLeader
    {
        None,
        Dot,
        Hyphen,
        Underscore
    }

    public enum LineSpacingType
    {
        Auto,
        AtLeast,
        Exact
    }

    public enum AnnotationMarkerDeleteBehavior
    {
        Default,
        NotifyAboutDelete,
        NotifyAboutNeighbourDelete,
        SelectAll,
        Skip
    }

    public struct SizeF
    {
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }
    }

    public struct PointF
    {
        public static readonly PointF Empty = new PointF(0, 0);

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    public struct RectangleF
    {
        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public RectangleF(PointF location, SizeF size) : this(location.X, location.Y, size.Width, size.Height) { }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Left => X;
        public float Top => Y;
        public float Right => X + Width;
        public float Bottom => Y + Height;
        public PointF Location => new PointF(X, Y);
        public SizeF Size => new SizeF(Width, Height);

        public bool Contains(PointF point) => point.X >= Left && point.X <= Right && point.Y >= Top && point.Y <= Bottom;

        public bool IntersectsWith(RectangleF other) => other.Left < Right && Left < other.Right && other.Top < Bottom && Top < other.Bottom;

        public Rect ToRect() => new Rect(X, Y, Width, Height);
    }

    public class Padding
    {
        public Padding(double all) : this(all, all, all, all) { }

        public Padding(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; set; }
        public double Bottom { get; }
        public double All => Left;

        public static Padding Empty => new Padding(0);
    }

    public class Border
    {
        public Border() : this(BorderStyle.None) { }

        public Border(BorderStyle style) : this(1, style, Colors.Black) { }

        public Border(BorderStyle style, Color color) : this(1, style, color) { }

        public Border(float thickness, BorderStyle style, Color color)
        {
            Thickness = thickness;
            Style = style;
            Color = color;
        }

        public float Thickness { get; }
        public BorderStyle Style { get; }
        public Color Color { get; }

        public Border SetStyle(BorderStyle style) => new Border(Thickness, style, Color);
        public Border SetThickness(float thickness) => new Border(thickness, Style, Color);
        public Border SetColor(Color color) => new Border(Thickness, Style, color);
    }

    public class TableBorders
    {
        public TableBorders() : this(new Border()) { }

        public TableBorders(Border all) : this(all, all, all, all, all, all) { }

        public TableBorders(Border left, Border top, Border right, Border bottom, Border insideHorizontal, Border insideVertical)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            InsideHorizontal = insideHorizontal;
            InsideVertical = insideVertical;
        }

        public Border Left { get; }
        public Border Top { get; }
        public Border Right { get; }
        public Border Bottom { get; }
        public Border InsideHorizontal { get; }
        public Border InsideVertical { get; }
    }

    public class TableCellBorders
    {
        public TableCellBorders() : this(new Border()) { }

        public TableCellBorders(Border all) : this(all, all, all, all) { }

        public TableCellBorders(Border left, Border top, Border right, Border bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public Border Left { get; }
        public Border Top { get; }
        public Border Right { get; }
        public Border Bottom { get; }
    }

    public class TableWidthUnit
    {
        public TableWidthUnit(double value) : this(TableWidthUnitType.Fixed, value) { }

        public TableWidthUnit(TableWidthUnitType type, double value)
        {
            Type = type;
            Value = value;
        }

        public TableWidthUnitType Type { get; }
        public double Value { get; }
    }

    public class TabStop
    {
        public TabStop(double position) : this(TabStopType.Left, position) { }

        public TabStop(TabStopType type, double position) : this(type, position, TabStopLeader.None) { }

        public TabStop(TabStopType type, double position, TabStopLeader leader)
        {
            Position = position;
            Type = type;
            Leader = leader;
        }

        public double Position { get; }
        public TabStopType Type { get; }
        public TabStopLeader Leader { get; }
    }

    public class TabStopCollection : Collection<TabStop>
    {
    }

    public enum SectionBreakType
    {
        NextPage,
        Continuous,
        EvenPage,
        OddPage
    }

    public class Section : DocumentElement, IBlockContainer
    {
        public SectionBreakType PreviousSectionBreakType { get; set; }
        public SectionBreakType NextSectionBreakType { get; set; }

        protected override LayoutBox CreateLayoutBox() => new SectionLayoutBox(this);

        public Section()
        {
            Blocks = new BlockCollection(this);
            Headers = new Headers();
            Footers = new Footers();
        }

        public BlockCollection Blocks { get; }
        public Headers Headers { get; set; }
        public Footers Footers { get; set; }
        public PageOrientation PageOrientation { get; set; }
        public Size PageSize { get; set; } = new Size(816, 1056);
        public Padding PageMargin { get; set; } = new Padding(96);
        public bool HasDifferentFirstPageHeaderFooter { get; set; }
        public int? FirstPageNumber { get; set; }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is Section section)
            {
                PageOrientation = section.PageOrientation;
                PageSize = section.PageSize;
                PageMargin = section.PageMargin;
                HasDifferentFirstPageHeaderFooter = section.HasDifferentFirstPageHeaderFooter;
                FirstPageNumber = section.FirstPageNumber;
                Headers = section.Headers;
                Footers = section.Footers;
            }
        }
    }

    public abstract class Block : DocumentElement
    {
    }

    public class Paragraph : Block
    {
        public Paragraph()
        {
            Inlines = new InlineCollection(this);
            TabStops = new TabStopCollection();
        }

        public InlineCollection Inlines { get; }
        public RadTextAlignment TextAlignment { get; set; }
        public double LeftIndent { get; set; }
        public double RightIndent { get; set; }
        public double FirstLineIndent { get; set; }
        public double SpacingBefore { get; set; }
        public double SpacingAfter { get; set; }
        public double LineSpacing { get; set; } = 1;
        public LineSpacingType LineSpacingType { get; set; }
        public Color Background { get; set; } = Colors.Transparent;
        public int ListId { get; set; } = -1;
        public int ListLevel { get; set; }
        public bool IsInList => ListId >= 0;
        public TabStopCollection TabStops { get; set; }
        public bool ContextualSpacing { get; set; }
        public bool KeepOnOnePage { get; set; }
        public bool KeepWithNextParagraph { get; set; }

        public bool IsEmptyParagraph => !Inlines.Any();
        public double HangingIndent { get; set; }

        protected override LayoutBox CreateLayoutBox() => new ParagraphLayoutBox(this);

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is Paragraph paragraph)
            {
                TextAlignment = paragraph.TextAlignment;
                LeftIndent = paragraph.LeftIndent;
                RightIndent = paragraph.RightIndent;
                FirstLineIndent = paragraph.FirstLineIndent;
                SpacingBefore = paragraph.SpacingBefore;
                SpacingAfter = paragraph.SpacingAfter;
                LineSpacing = paragraph.LineSpacing;
                LineSpacingType = paragraph.LineSpacingType;
                Background = paragraph.Background;
                ListId = paragraph.ListId;
                ListLevel = paragraph.ListLevel;
                TabStops = new TabStopCollection();
                foreach (var tabStop in paragraph.TabStops) TabStops.Add(tabStop);
            }
        }
    }

    public abstract class Inline : DocumentElement
    {
        public string FontFamilyName { get; set; }
        public FontFamily FontFamily { get; set; }
        public double FontSize { get; set; } = 14.6666666666667;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontStyle FontStyle { get; set; } = FontStyles.Normal;
        public Color ForeColor { get; set; } = Colors.Black;
        public Color HighlightColor { get; set; } = Colors.Transparent;
        public FlowDirection FlowDirection { get; set; }
        public Paragraph Paragraph => Parent as Paragraph;

        protected override LayoutBox CreateLayoutBox() => new InlineLayoutBox(this);

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is Inline inline)
            {
                FontFamilyName = inline.FontFamilyName;
                FontFamily = inline.FontFamily;
                FontSize = inline.FontSize;
                FontWeight = inline.FontWeight;
                FontStyle = inline.FontStyle;
                ForeColor = inline.ForeColor;
                HighlightColor = inline.HighlightColor;
            }
        }
    }

    public class Span : Inline
    {
        public Span() { }

        public Span(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public bool IsReadOnly { get; set; }

        protected override LayoutBox CreateLayoutBox() => new SpanLayoutBox(this);

        /// <summary>Takes the character properties that the style sets.</summary>
        public void CopyPropertiesFromStyle(StyleDefinition style)
        {
            var properties = style?.SpanProperties;
            if (properties == null) return;
            if (properties.FontFamilyName != null) FontFamilyName = properties.FontFamilyName;
            if (properties.FontSize != null) FontSize = properties.FontSize.Value;
            if (properties.FontWeight != null) FontWeight = properties.FontWeight.Value;
            if (properties.FontStyle != null) FontStyle = properties.FontStyle.Value;
            if (properties.ForeColor != null) ForeColor = properties.ForeColor.Value;
            if (properties.HighlightColor != null) HighlightColor = properties.HighlightColor.Value;
        }

        public override bool IsEmpty => string.IsNullOrEmpty(Text);

        protected override void CopyContentFromOverride(DocumentElement fromElement)
        {
            base.CopyContentFromOverride(fromElement);
            if (fromElement is Span span) Text = span.Text;
        }
    }

    public class ImageInline : Inline
    {
        public ImageSource ImageSource { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public string Extension { get; set; }
    }

    public class FloatingBlock : Inline
    {
    }

    public class FloatingImageBlock : FloatingBlock
    {
        public ImageInline ImageInline { get; set; }
    }

    public class Table : Block
    {
        public Table()
        {
            Rows = new TableRowCollection(this);
        }

        public Table(int rowsCount, int columnsCount) : this()
        {
            for (var r = 0; r < rowsCount; r++)
            {
                var row = new TableRow();
                for (var c = 0; c < columnsCount; c++)
                {
                    var cell = new TableCell();
                    cell.Blocks.Add(new Paragraph());
                    row.Cells.Add(cell);
                }
                Rows.Add(row);
            }
        }

        public TableRowCollection Rows { get; }
        public TableBorders Borders { get; set; } = new TableBorders();
        public TableWidthUnit PreferredWidth { get; set; }
        public double CellSpacing { get; set; }
        public Padding TableCellPadding { get; set; } = Padding.Empty;
        public RadTextAlignment HorizontalAlignment { get; set; }
        public double TableIndent { get; set; }
        public Color Background { get; set; } = Colors.Transparent;
        public int ColumnsCount => Rows.Any() ? Rows.Max(r => r.Cells.Sum(c => c.ColumnSpan)) : 0;
        public TableGrid Grid => new TableGrid(this);

        protected override LayoutBox CreateLayoutBox() => new TableLayoutBox(this);

        /// <summary>The column's widest preferred width as its cells set it, or an even share of the page (Auto).</summary>
        public TableWidthUnit GetGridColumnWidth(int columnIndex)
        {
            var widths = Rows.SelectMany(r => r.Cells).Where(c => c.ColumnIndex == columnIndex && c.ColumnSpan == 1 && c.PreferredWidth != null)
                .Select(c => c.PreferredWidth).ToList();
            if (widths.Count > 0) return widths.OrderBy(w => w.Value).Last();
            var width = (Document?.SectionDefaultPageSize.Width ?? 816) - 192;
            return new TableWidthUnit(TableWidthUnitType.Auto, ColumnsCount == 0 ? width : width / ColumnsCount);
        }

        public void AddRowAtIndex(int index, TableRow row)
        {
            var rows = Rows.ToList();
            if (index >= rows.Count) Rows.Add(row); else Children.AddBefore(rows[index], row);
        }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is Table table)
            {
                Borders = table.Borders;
                PreferredWidth = table.PreferredWidth;
                CellSpacing = table.CellSpacing;
                TableCellPadding = table.TableCellPadding;
                HorizontalAlignment = table.HorizontalAlignment;
                TableIndent = table.TableIndent;
                Background = table.Background;
            }
        }
    }

    public class TableGrid
    {
        public TableGrid(Table table)
        {
            Columns = Enumerable.Range(0, table.ColumnsCount).Select(i => new TableGridColumn(table.GetGridColumnWidth(i).Value)).ToList();
        }

        public IList<TableGridColumn> Columns { get; }
    }

    public class TableGridColumn
    {
        public TableGridColumn(double width)
        {
            Width = width;
        }

        public double Width { get; }
    }

    public class TableRow : DocumentElement
    {
        protected override LayoutBox CreateLayoutBox() => new TableRowLayoutBox(this);

        public TableRow()
        {
            Cells = new TableCellCollection(this);
        }

        public TableCellCollection Cells { get; }
        public Table Table => Parent as Table;
        public int GridRowIndex => Table == null ? -1 : Table.Rows.IndexOf(this);
        public int Index => GridRowIndex;
        public bool RepeatOnEveryPage { get; set; }
        public double Height { get; set; }
        public bool IsFirst => Table?.Rows.First == this;
        public bool IsLast => Table?.Rows.Last == this;

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is TableRow row)
            {
                RepeatOnEveryPage = row.RepeatOnEveryPage;
                Height = row.Height;
            }
        }
    }

    public class TableCell : DocumentElement, IBlockContainer
    {
        public TableCell()
        {
            Blocks = new BlockCollection(this);
        }

        public BlockCollection Blocks { get; }

        protected override LayoutBox CreateLayoutBox() => new TableCellLayoutBox(this);

        public TableRow Row => Parent as TableRow;
        public Table Table => Row?.Table;
        public int ColumnSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
        public int ColumnIndex => Row == null ? -1 : Row.Cells.TakeWhile(c => c != this).Sum(c => c.ColumnSpan);
        public int GridColumnIndex => ColumnIndex;
        public int GridRowIndex => Row?.GridRowIndex ?? -1;
        public bool HasColumnSpan => ColumnSpan > 1;
        public TableCellBorders Borders { get; set; } = new TableCellBorders();
        public Color Background { get; set; } = Colors.Transparent;
        public Padding Padding { get; set; } = Padding.Empty;
        public RadTextAlignment TextAlignment { get; set; }
        public RadVerticalAlignment VerticalAlignment { get; set; }
        public TableWidthUnit PreferredWidth { get; set; }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is TableCell cell)
            {
                ColumnSpan = cell.ColumnSpan;
                RowSpan = cell.RowSpan;
                Borders = cell.Borders;
                Background = cell.Background;
                Padding = cell.Padding;
                TextAlignment = cell.TextAlignment;
                VerticalAlignment = cell.VerticalAlignment;
                PreferredWidth = cell.PreferredWidth;
            }
        }
    }

    /// <summary>The start or end of a range laid over the text (bookmark, field, hyperlink, comment...).</summary>
    public abstract class AnnotationMarkerBase : Inline
    {
        private static int _lastAnnotationId;

        public int AnnotationID { get; set; } = System.Threading.Interlocked.Increment(ref _lastAnnotationId);

        public virtual bool IsCopyable => true;
        public virtual AnnotationMarkerDeleteBehavior DeleteBehavior => AnnotationMarkerDeleteBehavior.Default;
        public virtual AnnotationMarkerDeleteBehavior BackspaceBehavior => AnnotationMarkerDeleteBehavior.Default;
        public virtual AnnotationMarkerDeleteBehavior DeleteSelectedBehavior => AnnotationMarkerDeleteBehavior.Default;
    }

    public abstract class AnnotationRangeMarkerBase : AnnotationMarkerBase
    {
        public abstract bool IsRangeStart { get; }
    }

    public abstract class AnnotationRangeStart : AnnotationRangeMarkerBase
    {
        private AnnotationRangeEnd _end;

        public override bool IsRangeStart => true;

        public AnnotationRangeEnd End => _end;

        public void PairWithEnd(AnnotationRangeEnd end)
        {
            _end = end;
            end.AnnotationID = AnnotationID;
            end.PairWithStart(this);
        }

        public virtual bool SkipPositionBefore => false;
        public virtual bool SkipPositionsInRange => false;
    }

    public abstract class AnnotationRangeEnd : AnnotationRangeMarkerBase
    {
        private AnnotationRangeStart _start;

        public override bool IsRangeStart => false;

        public AnnotationRangeStart Start => _start;

        public void PairWithStart(AnnotationRangeStart start) => _start = start;

        /// <summary>A new start for this end, a copy of the start it is paired with.</summary>
        protected virtual AnnotationRangeStart CreateRangeStartInstance() => (AnnotationRangeStart)_start?.CreateShallowCopy();

        public virtual bool SkipPositionBefore => false;
    }

    public class BookmarkRangeStart : AnnotationRangeStart, IBookmarkRangeMarker
    {
        /// <summary>Names of hidden bookmarks start with it, as in Word.</summary>
        public static readonly string HiddenPrefix = "_";

        public BookmarkRangeStart() { }

        public BookmarkRangeStart(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is BookmarkRangeStart start) Name = start.Name;
        }
    }

    public class BookmarkRangeEnd : AnnotationRangeEnd, IBookmarkRangeMarker
    {
    }

    public class CommentRangeStart : AnnotationRangeStart
    {
        public Comment Comment { get; set; }
    }

    public class CommentRangeEnd : AnnotationRangeEnd
    {
    }

    public class Comment : DocumentElement, IBlockContainer
    {
        public Comment()
        {
            Blocks = new BlockCollection(this);
        }

        public BlockCollection Blocks { get; }
        public string Author { get; set; }
        public string Initial { get; set; }
        public DateTime Date { get; set; }
    }

    public class HyperlinkInfo
    {
        public string NavigateUri { get; set; }
        public string Target { get; set; }
        public bool IsAnchor { get; set; }
    }

    public class HyperlinkRangeStart : FieldRangeStartBase
    {
        public HyperlinkInfo HyperlinkInfo { get; set; }
    }

    public abstract class FieldRangeStartBase : AnnotationRangeStart
    {
    }

    public abstract class FieldRangeEndBase : AnnotationRangeEnd
    {
    }

    public class FieldRangeStart : FieldRangeStartBase
    {
        public Field Field { get; set; }
    }

    public class FieldRangeEnd : FieldRangeEndBase
    {
    }

    /// <summary>A field: its code and the result it shows, held as set.</summary>
    public abstract class Field
    {
        public FieldDisplayMode DisplayMode { get; set; } = FieldDisplayMode.Result;
        public virtual string FieldTypeName => GetType().Name;
        public DocumentFragment Result { get; set; }
        public FieldRangeStart FieldStart { get; internal set; }

        public abstract Field CreateInstance();

        public virtual string GetCodeFragmentText() => FieldTypeName;

        public DocumentFragment GetResult() => GetResultFragment();

        /// <summary>
        /// The result is never computed from the field's code. It is the Result that was set, or
        /// else an empty fragment of a new document. Telerik fields evaluate their code; a REF
        /// field, for example, shows the text of its bookmark.
        /// </summary>
        protected virtual DocumentFragment GetResultFragment() => Result ?? new DocumentFragment(new RadDocument());
    }

    public class CodeBasedField : Field
    {
        public string Code { get; set; }

        public override Field CreateInstance() => new CodeBasedField();

        public override string GetCodeFragmentText() => Code ?? FieldTypeName;
    }

    public class ReferenceField : CodeBasedField
    {
        public string BookmarkName { get; set; }

        public override string FieldTypeName => "REF";

        public override Field CreateInstance() => new ReferenceField();

        public override string GetCodeFragmentText() => "REF " + BookmarkName;
    }

    public class SequentialField : CodeBasedField
    {
        public string SequenceID { get; set; }

        public override string FieldTypeName => "SEQ";

        public override Field CreateInstance() => new SequentialField();

        public override string GetCodeFragmentText() => "SEQ " + SequenceID;
    }

    /// <summary>Creates fields by their type name.</summary>
    public static class CodeBasedFieldFactory
    {
        private static readonly Dictionary<string, Func<Field>> Factories = new Dictionary<string, Func<Field>>(StringComparer.OrdinalIgnoreCase)
        {
            ["REF"] = () => new ReferenceField(),
            ["SEQ"] = () => new SequentialField()
        };

        public static void RegisterFieldType(string fieldTypeName, Func<Field> factory) => Factories[fieldTypeName] = factory;

        /// <summary>
        /// Only REF and SEQ are known unless more are registered, and an unknown name gives null.
        /// Telerik's factory knows many more field types, such as PAGE and TOC.
        /// </summary>
        public static Field CreateField(string fieldTypeName) => Factories.TryGetValue(fieldTypeName, out var factory) ? factory() : null;
    }

    public abstract class HeaderFooterBase
    {
        public RadDocument Body { get; set; }
        public bool IsLinkedToPrevious { get; set; }
    }

    public class Header : HeaderFooterBase
    {
    }

    public class Footer : HeaderFooterBase
    {
    }

    public class Headers
    {
        public Header Default { get; set; }
        public Header First { get; set; }
        public Header Even { get; set; }
        public bool IsEmpty => Default == null && First == null && Even == null;
    }

    public class Footers
    {
        public Footer Default { get; set; }
        public Footer First { get; set; }
        public Footer Even { get; set; }
        public bool IsEmpty => Default == null && First == null && Even == null;
    }

    public enum PaperTypes
    {
        A0, A1, A2, A3, A4, A5, A6, A7, A8, A9, B0, B1, B2, B3, B4, B5, B6, B7, B8, B9,
        Letter, Legal, Ledger, Tabloid, Executive, Statement, Folio, Quarto
    }

    public enum PageMarginTypes
    {
        Normal,
        Narrow,
        Moderate,
        Wide,
        Mirrored,
        Office2003Default
    }

    public static class RadDocumentDefaultStyles
    {
        public const string NormalStyleName = "Normal";
        public const string DefaultTableStyleName = "TableNormal";
        public const string HyperlinkStyleName = "Hyperlink";
    }

    /// <summary>Marks a property that the XAML format provider writes and reads.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XamlSerializableAttribute : Attribute
    {
    }

    /// <summary>Marks a property whose value the XAML format provider writes as nested elements.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XamlCompositePropertySerializableAttribute : Attribute
    {
    }

    public enum NumberingFormat
    {
        None,
        Bullet,
        Decimal,
        DecimalZero,
        UpperRoman,
        LowerRoman,
        UpperLetter,
        LowerLetter
    }

    /// <summary>A document: sections of blocks, its styles, the caret and the selection.</summary>
    public class RadDocument : DocumentElement
    {
        protected override LayoutBox CreateLayoutBox() => new DocumentLayoutBox(this);

        public static readonly Size MAX_DOCUMENT_SIZE = new Size(double.PositiveInfinity, double.PositiveInfinity);

        private const float LineHeight = 20;

        private int _updateCount;

        public RadDocument()
        {
            Sections = new SectionCollection(this);
            StyleRepository = new StyleCollection(this);
            Selection = new DocumentSelection(this);
            CaretPosition = new DocumentPosition(this);
            History = new DocumentHistory(this);
        }

        public override RadDocument Document => this;

        public SectionCollection Sections { get; }
        public StyleCollection StyleRepository { get; }
        public DocumentSelection Selection { get; }
        public DocumentPosition CaretPosition { get; }
        public DocumentHistory History { get; }
        public DocumentLayoutMode LayoutMode { get; set; } = DocumentLayoutMode.Paged;
        public PageOrientation SectionDefaultPageOrientation { get; set; }
        public Size SectionDefaultPageSize { get; set; } = new Size(816, 1056);
        public Padding SectionDefaultPageMargin { get; set; } = new Padding(96);
        public bool DifferentOddAndEvenPages { get; set; }
        public bool HasDifferentEvenAndOddHeadersFooters { get => DifferentOddAndEvenPages; set => DifferentOddAndEvenPages = value; }
        public bool ShowBookmarks { get; set; }
        public bool IsReadOnly { get; set; }
        public double DefaultTabStopWidth { get; set; } = 48;
        public double LineSpacing { get; set; } = 1.15;
        public LineSpacingType LineSpacingType { get; set; }
        public Padding ParagraphDefaultSpacingAfter { get; set; }
        public bool IsLayoutInvalid { get; private set; } = true;
        public SizeF DesiredSize { get; private set; }
        public bool IsInUpdate => _updateCount > 0;

        public event EventHandler DocumentContentChanged;
        public event EventHandler LayoutCompleted;

        public void BeginUpdate() => _updateCount++;

        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0) OnDocumentContentChanged();
        }

        /// <summary>
        /// No content is measured here. The desired size is the available size. On an infinite side
        /// it is the default page width, or the default page height times the section count (at
        /// least one), so two sections under MAX_DOCUMENT_SIZE give 816 by 2112. Telerik measures
        /// the laid-out content instead.
        /// </summary>
        public void Measure(Size availableSize)
        {
            DesiredSize = new SizeF(
                (float)(double.IsInfinity(availableSize.Width) ? SectionDefaultPageSize.Width : availableSize.Width),
                (float)(double.IsInfinity(availableSize.Height) ? SectionDefaultPageSize.Height * Math.Max(1, Sections.Count) : availableSize.Height));
        }

        /// <summary>Stacks the blocks one line each down the page, so that boxes have places.</summary>
        public void Arrange(RectangleF finalRect)
        {
            // Every paragraph and table row, however deeply nested, takes the next full-width
            // strip of 20 units, so two paragraphs get tops 0 and 20. The paragraph's or row's
            // direct inlines share that same strip. Telerik's layout wraps text into lines and
            // gives each inline its own place.
            var top = finalRect.Top;
            foreach (var element in EnumerateChildrenOfType<DocumentElement>())
            {
                if (element is Paragraph || element is TableRow)
                {
                    element.FirstLayoutBox.BoundingRectangle = new RectangleF(finalRect.Left, top, finalRect.Width, LineHeight);
                    foreach (var inline in element.Children.OfType<Inline>())
                    {
                        inline.FirstLayoutBox.BoundingRectangle = element.FirstLayoutBox.BoundingRectangle;
                    }
                    top += LineHeight;
                }
            }
            IsLayoutInvalid = false;
            LayoutCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void EnsureDocumentMeasuredAndArranged()
        {
            if (!IsLayoutInvalid) return;
            Measure(MAX_DOCUMENT_SIZE);
            Arrange(new RectangleF(PointF.Empty, DesiredSize));
        }

        public void InvalidateLayout() => IsLayoutInvalid = true;

        /// <summary>Inserts the inline at the caret, as the document's editor does.</summary>
        public void InsertInline(Inline inline) => new RadDocumentEditor(this).InsertInline(inline);

        /// <summary>Removes the inlines from the start position's inline up to (not including) the end position's.</summary>
        public void DeleteRange(DocumentPosition start, DocumentPosition end)
        {
            // This works on whole inlines only. The span under each position is removed or kept
            // entire, and a reversed start and end is simply swapped by taking the smaller index.
            // Nothing goes to the undo history. Telerik's delete cuts the text at the exact
            // positions.
            var inlines = EnumerateChildrenOfType<Inline>().ToList();
            var from = inlines.IndexOf(start.GetCurrentInline());
            var to = inlines.IndexOf(end.GetCurrentInline());
            if (from < 0 || to < 0) return;
            foreach (var inline in inlines.Skip(Math.Min(from, to)).Take(Math.Abs(to - from))) inline.RemoveFromParent();
            OnDocumentContentChanged();
        }

        /// <summary>Joins neighbouring spans of a paragraph whose character properties are the same.</summary>
        public void MergeSpansWithSameStyles()
        {
            foreach (var paragraph in EnumerateChildrenOfType<Paragraph>().ToList())
            {
                var spans = paragraph.Children.ToList();
                for (var i = spans.Count - 1; i > 0; i--)
                {
                    if (spans[i] is Span right && spans[i - 1] is Span left && left.GetType() == typeof(Span) && right.GetType() == typeof(Span) && SameLook(left, right))
                    {
                        left.Text += right.Text;
                        right.RemoveFromParent();
                    }
                }
            }
        }

        private static bool SameLook(Span a, Span b) =>
            a.StyleName == b.StyleName && a.FontFamilyName == b.FontFamilyName && a.FontSize == b.FontSize && a.FontWeight == b.FontWeight
            && a.FontStyle == b.FontStyle && a.ForeColor == b.ForeColor && a.HighlightColor == b.HighlightColor;

        public IEnumerable<BookmarkRangeStart> GetAllBookmarks() => EnumerateChildrenOfType<BookmarkRangeStart>();

        public BookmarkRangeStart GetBookmarkByName(string name) => GetAllBookmarks().FirstOrDefault(b => b.Name == name);

        public IEnumerable<T> GetAnnotationMarkersOfType<T>() where T : AnnotationMarkerBase => EnumerateChildrenOfType<T>();

        /// <summary>The ranges of type T that hold the inline; with includeTouching, also those that start
        /// or end at it.</summary>
        public IEnumerable<T> GetContainingAnnotationRanges<T>(Inline inline, bool includeTouching = false) where T : AnnotationRangeStart
        {
            var inlines = EnumerateChildrenOfType<Inline>().ToList();
            var index = inlines.IndexOf(inline);
            return inlines.OfType<T>().Where(start =>
            {
                var from = inlines.IndexOf(start);
                var to = start.End == null ? int.MaxValue : inlines.IndexOf(start.End);
                return includeTouching ? from <= index && to >= index : from < index && to > index;
            }).ToList();
        }

        public RadDocument CreateDeepCopyDocument() => (RadDocument)CreateDeepCopy();

        internal void OnDocumentContentChanged()
        {
            IsLayoutInvalid = true;
            DocumentContentChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void CopyPropertiesFromOverride(DocumentElement fromElement)
        {
            base.CopyPropertiesFromOverride(fromElement);
            if (fromElement is RadDocument document)
            {
                LayoutMode = document.LayoutMode;
                SectionDefaultPageOrientation = document.SectionDefaultPageOrientation;
                SectionDefaultPageSize = document.SectionDefaultPageSize;
                SectionDefaultPageMargin = document.SectionDefaultPageMargin;
                DifferentOddAndEvenPages = document.DifferentOddAndEvenPages;
                ShowBookmarks = document.ShowBookmarks;
                DefaultTabStopWidth = document.DefaultTabStopWidth;
                foreach (var style in document.StyleRepository) StyleRepository.Add(style);
            }
        }
    }

    /// <summary>The document's undo history; it records nothing.</summary>
    public class DocumentHistory
    {
        private readonly RadDocument _document;

        public DocumentHistory(RadDocument document)
        {
            _document = document;
        }

        public bool IsEnabled { get; set; } = true;
        public int Depth { get; set; } = 1000;
        public bool CanUndo => false;
        public bool CanRedo => false;
        public bool IsInUndoGroup => _document.IsInUpdate;

        public void BeginUndoGroup() => _document.BeginUpdate();

        /// <summary>
        /// The display text is ignored. Closing the group only leaves one level of the document's
        /// update, and the content-changed event fires when the outermost level ends. In Telerik
        /// this closes a named undo step that CanUndo then reports.
        /// </summary>
        public void EndUndoGroup(string displayText) => _document.EndUpdate();

        public void Clear() { }
    }
}
