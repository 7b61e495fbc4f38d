// Stands in for Telerik UI for WPF (not served by any registry here): positions, selection,
// fragments, styles and the document editor of Telerik.Windows.Documents, over the plain element
// tree of DocumentModel.cs. A position stands on an inline of its document; edits change the tree.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Model.Styles;
using Telerik.Windows.Documents.Selection;
using PointF = Telerik.Windows.Documents.Model.PointF;

namespace Telerik.Windows.Documents
{
    /// <summary>Says whether a position can move on from where it stands.</summary>
    public class PositionHandler
    {
        private readonly DocumentPosition _position;

        public PositionHandler(DocumentPosition position)
        {
            _position = position;
        }

        public bool CanMoveToNext => !_position.IsPositionAtDocumentEnd;
        public bool CanMoveToPrevious => !_position.IsPositionAtDocumentStart;
    }

    /// <summary>A place in a document: an inline and an offset in its text.</summary>
    public class DocumentPosition : IComparable<DocumentPosition>, IDisposable
    {
        private Inline _inline;
        private int _offset;

        public DocumentPosition(RadDocument document)
        {
            Document = document;
            MoveToFirstPositionInDocument();
        }

        public DocumentPosition(DocumentPosition position)
        {
            Document = position.Document;
            _inline = position._inline;
            _offset = position._offset;
        }

        /// <summary>
        /// trackDocumentChanges is ignored in this stub, so the copy never moves when the document
        /// is edited. In Telerik, a tracking position follows the changes around it.
        /// </summary>
        public DocumentPosition(DocumentPosition position, bool trackDocumentChanges) : this(position) { }

        public RadDocument Document { get; }

        public event EventHandler PositionChanging;
        public event EventHandler PositionChanged;

        public int LocationInInline => _offset;

        public PositionHandler CurrentPositionHandler => _inline is Span ? new SpanBoxPositionHandler(this) : new PositionHandler(this);

        /// <summary>
        /// Takes the corner of the inline's first layout box and ignores the offset, so every
        /// offset in one inline gives the same point. Telerik gives the location of the position
        /// itself.
        /// </summary>
        public PointF Location => _inline?.FirstLayoutBox.BoundingRectangle.Location ?? PointF.Empty;

        public void Dispose() { }

        public bool IsPositionInsideTable => GetCurrentTableCell() != null;

        public bool IsPositionAtTableCellEnd
        {
            get
            {
                var cell = GetCurrentTableCell();
                return cell != null && _inline == cell.EnumerateChildrenOfType<Inline>().LastOrDefault() && _offset >= Length(_inline);
            }
        }

        public bool IsPositionAtDocumentEnd => _inline == null || (_inline == Inlines().LastOrDefault() && _offset >= Length(_inline));

        public bool IsPositionAtDocumentStart => _inline == null || (_inline == Inlines().FirstOrDefault() && _offset == 0);

        public Inline GetCurrentInline() => _inline;

        public Span GetCurrentSpan() => _inline as Span;

        public Paragraph GetCurrentParagraph() => _inline?.GetParentOfType<Paragraph>();

        public TableCell GetCurrentTableCell() => _inline?.GetParentOfType<TableCell>();

        public TableRow GetCurrentTableRow() => _inline?.GetParentOfType<TableRow>();

        public Table GetCurrentTable() => _inline?.GetParentOfType<Table>();

        public Section GetCurrentSection() => _inline?.GetParentOfType<Section>();

        public InlineLayoutBox GetCurrentInlineBox() => (InlineLayoutBox)_inline?.FirstLayoutBox;

        public SpanLayoutBox GetCurrentSpanBox() => _inline?.FirstLayoutBox as SpanLayoutBox;

        public ParagraphLayoutBox GetCurrentParagraphBox() => (ParagraphLayoutBox)GetCurrentParagraph()?.FirstLayoutBox;

        public TableCellLayoutBox GetCurrentTableCellBox() => (TableCellLayoutBox)GetCurrentTableCell()?.FirstLayoutBox;

        public TableRowLayoutBox GetCurrentTableRowBox() => (TableRowLayoutBox)GetCurrentTableRow()?.FirstLayoutBox;

        public TableLayoutBox GetCurrentTableBox() => (TableLayoutBox)GetCurrentTable()?.FirstLayoutBox;

        public SectionLayoutBox GetCurrentSectionBox() => (SectionLayoutBox)GetCurrentSection()?.FirstLayoutBox;

        /// <summary>Moves to the paragraph laid out at the point (see RadDocument.Arrange).</summary>
        public void SetPosition(PointF point)
        {
            // Lands only on the first position of the paragraph whose box holds the point, and
            // stays put if no paragraph holds it. Telerik moves to the position nearest the point
            // within the line.
            Document.EnsureDocumentMeasuredAndArranged();
            var paragraph = Document.EnumerateChildrenOfType<Paragraph>().FirstOrDefault(p => p.FirstLayoutBox.BoundingRectangle.Contains(point));
            if (paragraph != null) MoveToFirstPositionInParagraph(paragraph);
        }

        public void MoveToFirstPositionInParagraph() => MoveToFirstPositionInParagraph(GetCurrentParagraph());

        public void MoveToLastPositionInParagraph() => MoveToLastPositionInParagraph(GetCurrentParagraph());

        /// <summary>
        /// Goes to the paragraph's first position. Telerik goes to the start of the current
        /// laid-out line, which differs from the paragraph start once text wraps.
        /// </summary>
        public void MoveToCurrentLineStart() => MoveToFirstPositionInParagraph();

        /// <summary>
        /// Goes to the paragraph's last position. Telerik goes to the end of the current laid-out
        /// line.
        /// </summary>
        public void MoveToCurrentLineEnd() => MoveToLastPositionInParagraph();

        public void MoveToInline(InlineLayoutBox inlineBox) => MoveToInline(inlineBox, 0);

        public void MoveToInline(InlineLayoutBox inlineBox, int positionInInline) => Set(inlineBox?.AssociatedInline, positionInInline);

        public string GetCurrentWord()
        {
            var text = (_inline as Span)?.Text ?? string.Empty;
            var start = Math.Min(_offset, text.Length);
            var end = start;
            while (start > 0 && !char.IsWhiteSpace(text[start - 1])) start--;
            while (end < text.Length && !char.IsWhiteSpace(text[end])) end++;
            return text.Substring(start, end - start);
        }

        public void MoveToPosition(DocumentPosition position) => Set(position._inline, position._offset);

        public void MoveToInline(Inline inline) => Set(inline, 0);

        public void MoveToInline(Inline inline, int offset) => Set(inline, offset);

        public void MoveToStartOfDocumentElement(DocumentElement element) => Set(FirstInline(element), 0);

        public void MoveToEndOfDocumentElement(DocumentElement element)
        {
            var last = element is Inline inline ? inline : element.EnumerateChildrenOfType<Inline>().LastOrDefault();
            Set(last, Length(last));
        }

        public void MoveToFirstPositionInDocument() => Set(Inlines().FirstOrDefault(), 0);

        public void MoveToLastPositionInDocument()
        {
            var last = Inlines().LastOrDefault();
            Set(last, Length(last));
        }

        public void MoveToFirstPositionInParagraph(Paragraph paragraph) => Set(FirstInline(paragraph), 0);

        public void MoveToLastPositionInParagraph(Paragraph paragraph)
        {
            var last = paragraph?.EnumerateChildrenOfType<Inline>().LastOrDefault();
            Set(last, Length(last));
        }

        public void MoveToFirstPositionInTableCell() => MoveToFirstPositionInTableCell(GetCurrentTableCell());

        public void MoveToLastPositionInTableCell() => MoveToLastPositionInTableCell(GetCurrentTableCell());

        public void MoveToFirstPositionInTableCell(TableCell cell) => Set(FirstInline(cell), 0);

        public void MoveToLastPositionInTableCell(TableCell cell)
        {
            var last = cell?.EnumerateChildrenOfType<Inline>().LastOrDefault();
            Set(last, Length(last));
        }

        public void MoveToCurrentWordStart()
        {
            var text = (_inline as Span)?.Text ?? string.Empty;
            var offset = Math.Min(_offset, text.Length);
            while (offset > 0 && !char.IsWhiteSpace(text[offset - 1])) offset--;
            Set(_inline, offset);
        }

        public void MoveToCurrentWordEnd()
        {
            var text = (_inline as Span)?.Text ?? string.Empty;
            var offset = Math.Min(_offset, text.Length);
            while (offset < text.Length && !char.IsWhiteSpace(text[offset])) offset++;
            Set(_inline, offset);
        }

        public bool MoveToNext()
        {
            if (_inline == null) return false;
            if (_offset < Length(_inline))
            {
                Set(_inline, _offset + 1);
                return true;
            }
            var next = Neighbour(1);
            if (next == null) return false;
            Set(next, 0);
            return true;
        }

        public bool MoveToPrevious()
        {
            if (_inline == null) return false;
            if (_offset > 0)
            {
                Set(_inline, _offset - 1);
                return true;
            }
            var previous = Neighbour(-1);
            if (previous == null) return false;
            Set(previous, Length(previous));
            return true;
        }

        public bool MoveToNextInline()
        {
            var next = Neighbour(1);
            if (next == null) return false;
            Set(next, 0);
            return true;
        }

        public bool MoveToPreviousInline()
        {
            var previous = Neighbour(-1);
            if (previous == null) return false;
            Set(previous, 0);
            return true;
        }

        /// <summary>
        /// Steps by whole inlines, not span layout boxes. In Telerik a span that wraps over several
        /// lines has several boxes to step through.
        /// </summary>
        public bool MoveToNextSpanBox() => MoveToNextInline();

        /// <summary>
        /// Steps back to offset 0 of the previous inline, as MoveToPreviousInline does, rather than
        /// by span layout boxes as in Telerik.
        /// </summary>
        public bool MoveToPreviousSpanBox() => MoveToPreviousInline();

        public int CompareTo(DocumentPosition other)
        {
            if (other == null) return 1;
            var inlines = Inlines().ToList();
            var order = inlines.IndexOf(_inline).CompareTo(inlines.IndexOf(other._inline));
            return order != 0 ? order : _offset.CompareTo(other._offset);
        }

        public bool IsLessEqualThan(DocumentPosition other) => CompareTo(other) <= 0;

        public bool IsLessThan(DocumentPosition other) => CompareTo(other) < 0;

        public static bool operator <(DocumentPosition a, DocumentPosition b) => a.CompareTo(b) < 0;
        public static bool operator >(DocumentPosition a, DocumentPosition b) => a.CompareTo(b) > 0;
        public static bool operator <=(DocumentPosition a, DocumentPosition b) => a.CompareTo(b) <= 0;
        public static bool operator >=(DocumentPosition a, DocumentPosition b) => a.CompareTo(b) >= 0;

        public static bool operator ==(DocumentPosition a, DocumentPosition b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(DocumentPosition a, DocumentPosition b) => !(a == b);

        public override bool Equals(object obj) => obj is DocumentPosition other && other.Document == Document && other._inline == _inline && other._offset == _offset;

        public override int GetHashCode() => (_inline?.GetHashCode() ?? 0) ^ _offset;

        /// <summary>
        /// Set by AnchorToNextFormattingSymbol and cleared by RemoveAnchorFromNextFormattingSymbol,
        /// but nothing in this stub reads it. So edits never keep the position before the next
        /// formatting symbol, as Telerik does.
        /// </summary>
        private bool _anchoredToNextSymbol;

        /// <summary>Keeps the position before the next formatting symbol while the document changes.</summary>
        public void AnchorToNextFormattingSymbol() => _anchoredToNextSymbol = true;

        public void RemoveAnchorFromNextFormattingSymbol() => _anchoredToNextSymbol = false;

        /// <summary>
        /// Empty in this stub. In Telerik it records the current box index for
        /// RestorePositionFromBoxIndex to return to.
        /// </summary>
        public void AnchorToCurrentBoxIndex() { }

        /// <summary>
        /// Empty in this stub, so the position stays wherever it is. In Telerik it moves back to
        /// the box index recorded by AnchorToCurrentBoxIndex.
        /// </summary>
        public void RestorePositionFromBoxIndex() { }

        private void Set(Inline inline, int offset)
        {
            PositionChanging?.Invoke(this, EventArgs.Empty);
            _inline = inline;
            _offset = Math.Max(0, Math.Min(offset, Length(inline)));
            PositionChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<Inline> Inlines() => Document?.EnumerateChildrenOfType<Inline>() ?? Enumerable.Empty<Inline>();

        private Inline Neighbour(int step)
        {
            var inlines = Inlines().ToList();
            var index = inlines.IndexOf(_inline) + step;
            return index >= 0 && index < inlines.Count ? inlines[index] : null;
        }

        private static Inline FirstInline(DocumentElement element) => element as Inline ?? element?.EnumerateChildrenOfType<Inline>().FirstOrDefault();

        private static int Length(Inline inline) => inline is Span span ? (span.Text ?? string.Empty).Length : (inline == null ? 0 : 1);
    }
}

namespace Telerik.Windows.Documents.Model
{
    public class DocumentFragment
    {
        public DocumentFragment(RadDocument document)
        {
            Document = document;
        }

        public DocumentFragment(DocumentSelection selection) : this(selection.CopySelectedDocumentElements().Document)
        {
        }

        internal DocumentFragment(IEnumerable<Block> blocks)
        {
            Document = new RadDocument();
            var section = new Section();
            Document.Sections.Add(section);
            foreach (var block in blocks) section.Blocks.Add(block);
        }

        public RadDocument ToDocument() => (RadDocument)Document.CreateDeepCopy();

        public RadDocument Document { get; }

        public bool IsEmpty => !Document.EnumerateChildrenOfType<Inline>().Any();

        public IEnumerable<Block> EnumerateChildrenOfType() => Document.EnumerateChildrenOfType<Block>();

        public IEnumerable<T> EnumerateChildrenOfType<T>() where T : DocumentElement => Document.EnumerateChildrenOfType<T>();
    }
}

namespace Telerik.Windows.Documents.Selection
{
    public enum SelectionRangeType
    {
        Normal,
        SameParagraph,
        TableCell,
        TableRow,
        Table,
        FieldRanges,
        Rectangles
    }

    public class SelectionRangeCollection : List<SelectionRange>
    {
        public SelectionRange First => Count > 0 ? this[0] : null;
        public SelectionRange Last => Count > 0 ? this[Count - 1] : null;
    }

    /// <summary>A stretch of the document between two positions.</summary>
    public class SelectionRange
    {
        public SelectionRange(DocumentPosition start, DocumentPosition end)
        {
            StartPosition = start;
            EndPosition = end;
        }

        public DocumentPosition StartPosition { get; set; }
        public DocumentPosition EndPosition { get; set; }
        public bool IsEmpty => StartPosition.Equals(EndPosition);
        public bool IsValid => StartPosition != null && EndPosition != null;

        public bool Contains(DocumentPosition position) => StartPosition.CompareTo(position) <= 0 && position.CompareTo(EndPosition) <= 0;

        /// <summary>What the range covers: a whole table, row or cell, or text within one paragraph.</summary>
        public SelectionRangeType RangeType
        {
            get
            {
                var startCell = StartPosition.GetCurrentTableCell();
                var endCell = EndPosition.GetCurrentTableCell();
                if (startCell != null && startCell == endCell) return SelectionRangeType.TableCell;
                if (startCell != null && endCell != null && startCell.Row == endCell.Row) return SelectionRangeType.TableRow;
                if (startCell != null && endCell != null && startCell.Table == endCell.Table) return SelectionRangeType.Table;
                if (StartPosition.GetCurrentParagraph() == EndPosition.GetCurrentParagraph()) return SelectionRangeType.SameParagraph;
                return SelectionRangeType.Normal;
            }
        }
    }

    /// <summary>The ranges selected in a document.</summary>
    public class DocumentSelection
    {
        private readonly SelectionRangeCollection _ranges = new SelectionRangeCollection();
        private DocumentPosition _pendingStart;
        private int _updateCount;

        public DocumentSelection(RadDocument document)
        {
            Document = document;
        }

        public RadDocument Document { get; }

        public event EventHandler SelectionChanging;
        public event EventHandler SelectionChanged;

        public SelectionRangeCollection Ranges => _ranges;

        public bool IsEmpty => _ranges.Count == 0 || _ranges.All(r => r.IsEmpty);

        public bool IsTableCellSelection => _ranges.Count > 0 && _ranges.All(r => r.StartPosition.GetCurrentTableCell() != null);

        public SelectionRange PrimaryRange => _ranges.FirstOrDefault();

        public void Clear()
        {
            if (_ranges.Count == 0) return;
            OnChanging();
            _ranges.Clear();
            OnChanged();
        }

        public void SetSelectionStart(DocumentPosition position)
        {
            OnChanging();
            _ranges.Clear();
            _ranges.Add(new SelectionRange(new DocumentPosition(position), new DocumentPosition(position)));
            OnChanged();
        }

        public void AddSelectionStart(DocumentPosition position) => _pendingStart = new DocumentPosition(position);

        public void AddSelectionEnd(DocumentPosition position)
        {
            OnChanging();
            _ranges.Add(new SelectionRange(_pendingStart ?? new DocumentPosition(position), new DocumentPosition(position)));
            _pendingStart = null;
            OnChanged();
        }

        public void AddSelectionEnd(DocumentPosition position, bool isCurrentRange) => AddSelectionEnd(position);

        public void SelectAll()
        {
            var start = new DocumentPosition(Document);
            var end = new DocumentPosition(Document);
            end.MoveToLastPositionInDocument();
            Select(start, end);
        }

        public void Select(DocumentPosition start, DocumentPosition end)
        {
            OnChanging();
            _ranges.Clear();
            _ranges.Add(new SelectionRange(new DocumentPosition(start), new DocumentPosition(end)));
            OnChanged();
        }

        public void AddDocumentElementToSelection(DocumentElement element)
        {
            var start = new DocumentPosition(Document);
            start.MoveToStartOfDocumentElement(element);
            var end = new DocumentPosition(Document);
            end.MoveToEndOfDocumentElement(element);
            OnChanging();
            _ranges.Add(new SelectionRange(start, end));
            OnChanged();
        }

        public void SelectAnnotationRange(AnnotationRangeStart start)
        {
            Clear();
            var from = new DocumentPosition(Document);
            from.MoveToInline(start);
            var to = new DocumentPosition(Document);
            to.MoveToInline((Inline)start.End ?? start);
            Select(from, to);
        }

        public void AddTableCellToSelection(TableCell cell) => AddDocumentElementToSelection(cell);

        public void SelectTableRow(TableRow row)
        {
            Clear();
            foreach (var cell in row.Cells) AddTableCellToSelection(cell);
        }

        public void SelectTableColumn(TableCell cell)
        {
            Clear();
            var table = cell.Table;
            if (table == null) return;
            foreach (var row in table.Rows)
            {
                var match = row.Cells.FirstOrDefault(c => c.ColumnIndex == cell.ColumnIndex);
                if (match != null) AddTableCellToSelection(match);
            }
        }

        public IEnumerable<TableCell> GetSelectedTableCells() =>
            _ranges.Select(r => r.StartPosition.GetCurrentTableCell()).Where(c => c != null).Distinct();

        public Table GetSelectedTable() => GetSelectedTableCells().Select(c => c.Table).FirstOrDefault();

        public IEnumerable<Paragraph> GetSelectedParagraphs() => SelectedInlines().Select(i => i.GetParentOfType<Paragraph>()).Where(p => p != null).Distinct();

        public IEnumerable<Inline> GetSelectedInlines() => SelectedInlines();

        public string GetSelectedText() => string.Concat(SelectedInlines().OfType<Span>().Select(s => s.Text));

        /// <summary>Copies of the blocks that the selection touches.</summary>
        public DocumentFragment CopySelectedDocumentElements() => CopySelectedDocumentElements(true);

        /// <summary>
        /// copyWholeParagraphs is ignored. Every touched paragraph, or the whole table around a
        /// touched cell, is deep-copied in full. Telerik copies only the selected part of a partly
        /// selected paragraph.
        /// </summary>
        public DocumentFragment CopySelectedDocumentElements(bool copyWholeParagraphs)
        {
            var blocks = SelectedInlines().Select(i => (Block)i.GetParentOfType<Table>() ?? i.GetParentOfType<Paragraph>()).Where(b => b != null).Distinct();
            return new DocumentFragment(blocks.Select(b => (Block)b.CreateDeepCopy()).ToList());
        }

        public void BeginUpdate() => _updateCount++;

        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0) SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<Inline> SelectedInlines()
        {
            var inlines = Document.EnumerateChildrenOfType<Inline>().ToList();
            foreach (var range in _ranges)
            {
                var first = inlines.IndexOf(range.StartPosition.GetCurrentInline());
                var last = inlines.IndexOf(range.EndPosition.GetCurrentInline());
                if (first < 0 || last < 0) continue;
                for (var i = Math.Min(first, last); i <= Math.Max(first, last); i++) yield return inlines[i];
            }
        }

        private void OnChanging() => SelectionChanging?.Invoke(this, EventArgs.Empty);

        private void OnChanged()
        {
            if (_updateCount == 0) SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Telerik.Windows.Documents.Model.Styles
{
    public enum StyleType
    {
        Character,
        Paragraph,
        Table,
        Numbering,
        Linked
    }

    /// <summary>A named style and the properties it sets.</summary>
    public class StyleDefinition : System.ComponentModel.INotifyPropertyChanged
    {
        private string _name;

        public StyleDefinition() { }

        public StyleDefinition(string name, StyleType type)
        {
            _name = name;
            Type = type;
        }

        /// <summary>A copy of another style, under its name.</summary>
        public StyleDefinition(StyleDefinition other)
        {
            _name = other.Name;
            DisplayName = other.DisplayName;
            Type = other.Type;
            BasedOn = other.BasedOn;
            BasedOnName = other.BasedOnName;
            LinkedStyle = other.LinkedStyle;
            NextStyleName = other.NextStyleName;
            IsPrimary = other.IsPrimary;
            IsDefault = other.IsDefault;
            IsCustom = other.IsCustom;
            UIPriority = other.UIPriority;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<StylePropertyChangeEventArgs> StylePropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Name)));
            }
        }
        public string DisplayName { get; set; }
        public StyleType Type { get; set; }
        public StyleDefinition BasedOn { get; set; }
        public string BasedOnName { get; set; }
        public StyleDefinition LinkedStyle { get; set; }
        public string NextStyleName { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCustom { get; set; }
        public int UIPriority { get; set; }
        public RadDocument Document { get; internal set; }
        public SpanProperties SpanProperties { get; } = new SpanProperties();
        public ParagraphProperties ParagraphProperties { get; } = new ParagraphProperties();
        public TableProperties TableProperties { get; } = new TableProperties();

        private readonly Dictionary<IStylePropertyDefinition, object> _values = new Dictionary<IStylePropertyDefinition, object>();

        /// <summary>A property's value as this style sets it (Local) or not at all (Default).</summary>
        public StylePropertyValue GetProperty(IStylePropertyDefinition property) =>
            _values.TryGetValue(property, out var value) ? new StylePropertyValue(value, RadValueSource.Local) : new StylePropertyValue(null, RadValueSource.Default);

        public void SetPropertyValue(IStylePropertyDefinition property, object value)
        {
            _values.TryGetValue(property, out var old);
            _values[property] = value;
            StylePropertyChanged?.Invoke(this, new StylePropertyChangeEventArgs(property, old, value));
        }
        public TableCellProperties TableCellProperties { get; } = new TableCellProperties();
    }

    public class SpanProperties
    {
        public string FontFamilyName { get; set; }
        public double? FontSize { get; set; }
        public System.Windows.FontWeight? FontWeight { get; set; }
        public System.Windows.FontStyle? FontStyle { get; set; }
        public Color? ForeColor { get; set; }
        public Color? HighlightColor { get; set; }
    }

    public class ParagraphProperties
    {
        public RadTextAlignment? TextAlignment { get; set; }
        public double? LeftIndent { get; set; }
        public double? RightIndent { get; set; }
        public double? FirstLineIndent { get; set; }
        public double? SpacingBefore { get; set; }
        public double? SpacingAfter { get; set; }
        public double? LineSpacing { get; set; }
        public LineSpacingType? LineSpacingType { get; set; }
        public Color? Background { get; set; }
        public TabStopCollection TabStops { get; set; }
    }

    public enum RadValueSource
    {
        Default,
        Style,
        Local
    }

    public class StylePropertyValue
    {
        public StylePropertyValue(object value, RadValueSource valueSource)
        {
            Value = value;
            ValueSource = valueSource;
        }

        public object Value { get; }
        public RadValueSource ValueSource { get; }
    }

    public class TableProperties
    {
        public double TableIndent { get; set; }
        public TableBorders Borders { get; set; }
        public Padding TableCellPadding { get; set; }
        public double? CellSpacing { get; set; }
        public Color? Background { get; set; }
    }

    public class TableCellProperties
    {
        public TableCellBorders Borders { get; set; }
        public Padding Padding { get; set; }
        public Color? Background { get; set; }
        public RadVerticalAlignment? VerticalAlignment { get; set; }
    }

    /// <summary>The styles of a document, by name.</summary>
    public class StyleCollection : ObservableCollection<StyleDefinition>
    {
        private readonly RadDocument _document;

        public StyleCollection(RadDocument document)
        {
            _document = document;
        }

        public StyleDefinition this[string name] => GetValueOrNull(name);

        public StyleDefinition GetValueOrNull(string name) => this.FirstOrDefault(s => s.Name == name);

        /// <summary>The style by name; with includeImplicitStyles, the document's default style of the same
        /// type stands in for a missing one.</summary>
        public StyleDefinition GetValueOrNull(string name, bool includeImplicitStyles) =>
            GetValueOrNull(name) ?? (includeImplicitStyles ? this.FirstOrDefault(s => s.IsDefault) : null);

        public bool Contains(string name) => GetValueOrNull(name) != null;

        public bool Remove(string name)
        {
            var style = GetValueOrNull(name);
            return style != null && Remove(style);
        }

        protected override void InsertItem(int index, StyleDefinition item)
        {
            item.Document = _document;
            base.InsertItem(index, item);
        }
    }

    public class StylePropertyChangeEventArgs : EventArgs
    {
        public StylePropertyChangeEventArgs(IStylePropertyDefinition propertyDefinition, object oldValue, object newValue)
        {
            PropertyDefinition = propertyDefinition;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public IStylePropertyDefinition PropertyDefinition { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public interface IStylePropertyDefinition
    {
        string GlobalPropertyIndex { get; }
        string PropertyName { get; }
    }
}
