// Stands in for DevExpress RichEdit's implementation of the document API: plain classes behind the
// interfaces of DevExpress.XtraRichEdit.API.Native. Properties hold what is set on them, collections
// hold what is added to them, and the rest returns plain values. Written out from the interfaces; the
// members that need more live in RichEdit.Api.Native.Implementation.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.API.Native.Implementation
{
    /// <summary>The formatting properties that character, paragraph, cell and table property sets share.</summary>
    public class NativeFormattingProperties : CharacterPropertiesBase, ParagraphPropertiesWithTabs, TableCellPropertiesBase, TablePropertiesBase
    {
        /// <summary>
        /// Reset, the Reset overloads that take a mask, and both Assign overloads leave every
        /// property as it was in this stub, unlike DevExpress, where Reset clears the formatting
        /// and Assign copies it from the source.
        /// </summary>
        public void Reset()
        {
        }
        public void Reset(CharacterPropertiesMask mask)
        {
        }
        public void Assign(CharacterPropertiesBase source)
        {
        }
        public string FontName { get; set; }
        public string FontNameAscii { get; set; }
        public string FontNameHighAnsi { get; set; }
        public string FontNameComplexScript { get; set; }
        public string FontNameEastAsia { get; set; }
        public ThemeFont? ThemeFontAscii { get; set; }
        public ThemeFont? ThemeFontHighAnsi { get; set; }
        public ThemeFont? ThemeFontComplexScript { get; set; }
        public ThemeFont? ThemeFontEastAsia { get; set; }
        public float? FontSize { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Superscript { get; set; }
        public bool? Subscript { get; set; }
        public bool? AllCaps { get; set; }
        public bool? SmallCaps { get; set; }
        public int? Spacing { get; set; }
        public float? KerningThreshold { get; set; }
        public int? Scale { get; set; }
        public float? Position { get; set; }
        public bool? SnapToGrid { get; set; }
        public UnderlineType? Underline { get; set; }
        public StrikeoutType? Strikeout { get; set; }
        public Color? UnderlineColor { get; set; }
        public Color? ForeColor { get; set; }
        public Color? BackColor { get; set; }
        public Color? HighlightColor { get; set; }
        public bool? Hidden { get; set; }
        public LangInfo? Language { get; set; }
        public bool? NoProof { get; set; }
        /// <summary>
        /// Each call returns a new, empty TabInfoCollection, and EndUpdateTabs discards what it is
        /// given, so tab stops never persist in this stub; DevExpress returns the current tabs and
        /// applies the edited collection.
        /// </summary>
        public TabInfoCollection BeginUpdateTabs(bool onlyOwnTabs) => new TabInfoCollection();
        public void EndUpdateTabs(TabInfoCollection tabs)
        {
        }
        public void Reset(ParagraphPropertiesMask mask)
        {
        }
        public void Assign(ParagraphPropertiesBase source)
        {
        }
        public ParagraphAlignment? Alignment { get; set; }
        public bool? RightToLeft { get; set; }
        public float? LeftIndent { get; set; }
        public float? RightIndent { get; set; }
        public float? SpacingBefore { get; set; }
        public float? SpacingAfter { get; set; }
        public ParagraphLineSpacing? LineSpacingType { get; set; }
        public float? LineSpacing { get; set; }
        public float? LineSpacingMultiplier { get; set; }
        public ParagraphFirstLineIndent? FirstLineIndentType { get; set; }
        public float? FirstLineIndent { get; set; }
        public bool? SuppressHyphenation { get; set; }
        public bool? SuppressLineNumbers { get; set; }
        public int? OutlineLevel { get; set; }
        public bool? WidowOrphanControl { get; set; }
        public bool? KeepWithNext { get; set; }
        public bool? KeepLinesTogether { get; set; }
        public bool? PageBreakBefore { get; set; }
        public bool? ContextualSpacing { get; set; }
        public void Reset(TableCellPropertiesMask mask)
        {
        }
        public Color? CellBackgroundColor { get; set; }
        public TableCellVerticalAlignment? VerticalAlignment { get; set; }
        public bool? NoWrap { get; set; }
        public float? CellTopPadding { get; set; }
        public float? CellBottomPadding { get; set; }
        public float? CellLeftPadding { get; set; }
        public float? CellRightPadding { get; set; }
        public TableCellBorders TableCellBorders { get; set; } = new NativeTableCellBorders();
        public void Reset(TablePropertiesMask mask)
        {
        }
        public float? TopPadding { get; set; }
        public float? BottomPadding { get; set; }
        public float? LeftPadding { get; set; }
        public float? RightPadding { get; set; }
        public float? TableCellSpacing { get; set; }
        public Color? TableBackgroundColor { get; set; }
        public TableRowAlignment? TableAlignment { get; set; }
        public TableLayoutType? TableLayout { get; set; }
        public bool? RightToLeftTableLayout { get; set; }
        public TableBorders TableBorders { get; set; } = new NativeTableBorders();
    }

    public partial class NativeDocumentRange : DocumentRange
    {

    }

    public partial class NativeBookmark : Bookmark
    {
        public string Name { get; set; }
        public DocumentRange Range { get; set; }
    }

    public partial class NativeReadOnlyBookmarkCollection : ReadOnlyBookmarkCollection
    {
        public List<Bookmark> Items { get; } = new List<Bookmark>();
        public IEnumerator<Bookmark> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Bookmark this[int index] => Items[index];
        public Bookmark this[string name] => Items.FirstOrDefault(i => NativeHelpers.NameOf(i) == name);
        public IReadOnlyList<Bookmark> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
    }

    public partial class NativeBookmarkCollection : NativeReadOnlyBookmarkCollection, BookmarkCollection
    {
        public void Remove(Bookmark bookmark) => Items.Remove(bookmark);
        /// <summary>
        /// Select does nothing here, unlike DevExpress, which selects the bookmark's range.
        /// </summary>
        public void Select(Bookmark bookmark)
        {
        }
    }

    public partial class NativeField : Field
    {
        public DocumentRange Range { get; set; }
        public DocumentRange CodeRange { get; set; }
        public DocumentRange ResultRange { get; set; }
        public bool ShowCodes { get; set; }
        public bool Locked { get; set; }
        public Field Parent { get; set; }
        /// <summary>
        /// Update does nothing here, and neither do FieldCollection.Update or UpdateAllFields, so
        /// ResultRange is never recalculated; DevExpress evaluates the field code again and
        /// replaces the result.
        /// </summary>
        public void Update()
        {
        }
    }

    public partial class NativeFieldCollection : FieldCollection
    {
        public List<Field> Items { get; } = new List<Field>();
        public IEnumerator<Field> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Field this[int index] => Items[index];
        public IReadOnlyList<Field> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
        public void Update()
        {
        }
        public void Remove(Field field) => Items.Remove(field);
    }

    public partial class NativeHyperlink : Hyperlink
    {
        public DocumentRange Range { get; set; }
        public string NavigateUri { get; set; }
        public string Anchor { get; set; }
        public string ToolTip { get; set; }
        public string Target { get; set; }
    }

    public partial class NativeHyperlinkCollection : HyperlinkCollection
    {
        public List<Hyperlink> Items { get; } = new List<Hyperlink>();
        public IEnumerator<Hyperlink> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Hyperlink this[int index] => Items[index];
        public IReadOnlyList<Hyperlink> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
        public void Remove(Hyperlink hyperlink) => Items.Remove(hyperlink);
    }

    public partial class NativeParagraph : Paragraph
    {
        public DocumentRange Range { get; set; }
        public int Index { get; set; }
        public ParagraphAlignment Alignment { get; set; }
        public float LeftIndent { get; set; }
        public float RightIndent { get; set; }
        public float FirstLineIndent { get; set; }
        public ParagraphFirstLineIndent FirstLineIndentType { get; set; }
        public float SpacingBefore { get; set; }
        public float SpacingAfter { get; set; }
        public ParagraphLineSpacing LineSpacingType { get; set; }
        public float LineSpacing { get; set; }
        public float LineSpacingMultiplier { get; set; }
        public int OutlineLevel { get; set; }
        public bool KeepLinesTogether { get; set; }
        public bool PageBreakBefore { get; set; }
        public bool ContextualSpacing { get; set; }
        public bool IsInList { get; set; }
        public int ListIndex { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public ParagraphStyle Style { get; set; }
        public TabInfoCollection BeginUpdateTabs(bool onlyOwnTabs) => new TabInfoCollection();
        public void EndUpdateTabs(TabInfoCollection tabs)
        {
        }
        public void Reset()
        {
        }
    }

    public partial class NativeParagraphCollection : ParagraphCollection
    {
        public List<Paragraph> Items { get; } = new List<Paragraph>();
        public IEnumerator<Paragraph> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Paragraph this[int index] => Items[index];
        public Paragraph Append() => NativeHelpers.AddNew(Items, new NativeParagraph());
        /// <summary>
        /// The position is never used, and the paragraph goes to NativeHelpers.AddNew just as
        /// Append's does; DevExpress inserts the paragraph at that position.
        /// </summary>
        public Paragraph Insert(DocumentPosition position) => NativeHelpers.AddNew(Items, new NativeParagraph());
    }

    public partial class NativeSectionPage : SectionPage
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public bool Landscape { get; set; }
        public PaperKind PaperKind { get; set; }
    }

    public partial class NativeSectionMargins : SectionMargins
    {
        public float Left { get; set; }
        public float Right { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float HeaderOffset { get; set; }
        public float FooterOffset { get; set; }
    }

    public partial class NativeSectionPageNumbering : SectionPageNumbering
    {
        public int FirstPageNumber { get; set; }
        public bool ContinueNumbering { get; set; }
        public NumberingFormat NumberingFormat { get; set; }
    }

    public partial class NativeSectionLineNumbering : SectionLineNumbering
    {
        public int CountBy { get; set; }
        public float Distance { get; set; }
        public LineNumberingRestart RestartType { get; set; }
        public int Start { get; set; }
    }

    public partial class NativeSectionFootnoteOptions : SectionFootnoteOptions
    {
        public FootnotePosition Position { get; set; }
        public NoteRestartType RestartType { get; set; }
        public NumberingFormat NumberingFormat { get; set; }
        public int ColumnCount { get; set; }
        public int StartNumber { get; set; }
    }

    public partial class NativeSectionEndnoteOptions : SectionEndnoteOptions
    {
        public NoteRestartType RestartType { get; set; }
        public NumberingFormat NumberingFormat { get; set; }
        public int StartNumber { get; set; }
        public bool Suppress { get; set; }
    }

    public partial class NativeSectionColumns : SectionColumns
    {
        /// <summary>
        /// GetColumns always returns null and SetColumns discards its argument, unlike DevExpress,
        /// where the columns can be read back and changed.
        /// </summary>
        public SectionColumnCollection GetColumns() => default(SectionColumnCollection);
        public void SetColumns(SectionColumnCollection columns)
        {
        }
    }

    public partial class NativeSection : Section
    {
        public SectionPage Page { get; set; } = new NativeSectionPage();
        public SectionMargins Margins { get; set; } = new NativeSectionMargins();
        public SectionPageNumbering PageNumbering { get; set; } = new NativeSectionPageNumbering();
        public SectionStartType StartType { get; set; }
        public bool DifferentFirstPage { get; set; }
        public bool RightToLeft { get; set; }
        public int FirstPageTray { get; set; }
        public int OtherPagesTray { get; set; }
        public SectionColumns Columns { get; set; } = new NativeSectionColumns();
        public SectionLineNumbering LineNumbering { get; set; } = new NativeSectionLineNumbering();
        public SectionFootnoteOptions FootnoteOptions { get; set; } = new NativeSectionFootnoteOptions();
        public SectionEndnoteOptions EndnoteOptions { get; set; } = new NativeSectionEndnoteOptions();
        public Paragraph[] Paragraphs { get; set; }
        /// <summary>
        /// Every IsHeader/IsFooter linked query in this class returns false, whatever Link or
        /// Unlink calls came before, because those calls have empty bodies; DevExpress reports the
        /// link state those calls set.
        /// </summary>
        public bool IsHeaderLinkedToNext(HeaderFooterType type) => false;
        public bool IsFooterLinkedToNext(HeaderFooterType type) => false;
        public void LinkHeaderToNext(HeaderFooterType type)
        {
        }
        public void LinkFooterToNext(HeaderFooterType type)
        {
        }
        public void UnlinkHeaderFromNext(HeaderFooterType type)
        {
        }
        public void UnlinkFooterFromNext(HeaderFooterType type)
        {
        }
        /// <summary>
        /// EndUpdateHeader and EndUpdateFooter discard the edited sub-document here, unlike
        /// DevExpress, which applies the edits to the section's header or footer.
        /// </summary>
        public void EndUpdateHeader(SubDocument document)
        {
        }
        public void EndUpdateFooter(SubDocument document)
        {
        }
        public bool IsHeaderLinkedToPrevious() => false;
        public bool IsHeaderLinkedToPrevious(HeaderFooterType type) => false;
        public bool IsFooterLinkedToPrevious() => false;
        public bool IsFooterLinkedToPrevious(HeaderFooterType type) => false;
        public void LinkHeaderToPrevious()
        {
        }
        public void LinkHeaderToPrevious(HeaderFooterType type)
        {
        }
        public void LinkFooterToPrevious()
        {
        }
        public void LinkFooterToPrevious(HeaderFooterType type)
        {
        }
        public void UnlinkHeaderFromPrevious()
        {
        }
        public void UnlinkHeaderFromPrevious(HeaderFooterType type)
        {
        }
        public void UnlinkFooterFromPrevious()
        {
        }
        public void UnlinkFooterFromPrevious(HeaderFooterType type)
        {
        }
    }

    public partial class NativeSectionCollection : SectionCollection
    {
        public List<Section> Items { get; } = new List<Section>();
        public IEnumerator<Section> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Section this[int index] => Items[index];
        /// <summary>
        /// The position is ignored here; DevExpress inserts a section break at that position.
        /// </summary>
        public Section InsertSection(DocumentPosition position) => NativeHelpers.AddNew(Items, new NativeSection());
    }

    public partial class NativeTableCell : TableCell
    {
        public DocumentRange Range { get; set; }
        public DocumentRange ContentRange { get; set; }
        public TableRow Row { get; set; }
        public Table Table { get; set; }
        public int Index { get; set; }
        public TableCell Next { get; set; }
        public TableCell Previous { get; set; }
        public float Width { get; set; }
        public float PreferredWidth { get; set; }
        public WidthType PreferredWidthType { get; set; }
        public Color BackgroundColor { get; set; } = Color.Empty;
        public TableCellVerticalAlignment VerticalAlignment { get; set; }
        public TableCellBorders Borders { get; set; } = new NativeTableCellBorders();
        public TableStyle Style { get; set; }
        public int ColumnSpan { get; set; }
        public int RowSpan { get; set; }
        public float TopPadding { get; set; }
        public float BottomPadding { get; set; }
        public float LeftPadding { get; set; }
        public float RightPadding { get; set; }
        public float Height { get; set; }
        public bool NoWrap { get; set; }
        /// <summary>
        /// Split and Delete leave the table as it is, and Delete doesn't remove the cell from its
        /// row's Cells; DevExpress splits or removes the cell.
        /// </summary>
        public void Split(int rows, int columns)
        {
        }
        public void Delete()
        {
        }
    }

    public partial class NativeTableCellCollection : TableCellCollection
    {
        public List<TableCell> Items { get; } = new List<TableCell>();
        public IEnumerator<TableCell> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public TableCell this[int index] => Items[index];
        public TableCell First => Items.FirstOrDefault();
        public TableCell Last => Items.LastOrDefault();
        public TableCell Append() => NativeHelpers.AddNew(Items, new NativeTableCell());
        /// <summary>
        /// The index is ignored, so the new cell is not placed after that cell as it is in
        /// DevExpress.
        /// </summary>
        public TableCell InsertAfter(int index) => NativeHelpers.AddNew(Items, new NativeTableCell());
        public void RemoveAt(int index) => Items.RemoveAt(index);
    }

    public partial class NativeTableRow : TableRow
    {
        public DocumentRange Range { get; set; }
        public TableCellCollection Cells { get; set; } = new NativeTableCellCollection();
        /// <summary>
        /// This indexer always returns null, unlike DevExpress, which returns the cell in that
        /// column.
        /// </summary>
        public TableCell this[int column] => default(TableCell);
        public Table Table { get; set; }
        public int Index { get; set; }
        public TableCell FirstCell { get; set; }
        public TableCell LastCell { get; set; }
        public TableRow Next { get; set; }
        public TableRow Previous { get; set; }
        public float Height { get; set; }
        public bool BreakAcrossPages { get; set; }
        public void Delete()
        {
        }
    }

    public partial class NativeTableRowCollection : TableRowCollection
    {
        public List<TableRow> Items { get; } = new List<TableRow>();
        public IEnumerator<TableRow> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public TableRow this[int index] => Items[index];
        public TableRow First => Items.FirstOrDefault();
        public TableRow Last => Items.LastOrDefault();
        public TableRow Append() => NativeHelpers.AddNew(Items, new NativeTableRow());
        /// <summary>
        /// The index is ignored, so the new row is not placed after that row as it is in
        /// DevExpress.
        /// </summary>
        public TableRow InsertAfter(int index) => NativeHelpers.AddNew(Items, new NativeTableRow());
        public void RemoveAt(int index) => Items.RemoveAt(index);
    }

    public partial class NativeTable : Table
    {
        public DocumentRange Range { get; set; }
        public TableRowCollection Rows { get; set; } = new NativeTableRowCollection();
        public TableStyle Style { get; set; }
        public TableBorders Borders { get; set; } = new NativeTableBorders();
        public TableLayoutType TableLayout { get; set; }
        public TableRowAlignment TableAlignment { get; set; }
        public float PreferredWidth { get; set; }
        public WidthType PreferredWidthType { get; set; }
        public float LeftPadding { get; set; }
        public float RightPadding { get; set; }
        public float TopPadding { get; set; }
        public float BottomPadding { get; set; }
        public float Indent { get; set; }
        public Color TableBackgroundColor { get; set; } = Color.Empty;
        public TableCell ParentCell { get; set; }
        public void BeginUpdate()
        {
        }
        public void EndUpdate()
        {
        }
        /// <summary>
        /// MergeCells does nothing here, unlike DevExpress, which merges the range of cells.
        /// </summary>
        public void MergeCells(TableCell mergeFrom, TableCell mergeTo)
        {
        }
        /// <summary>
        /// ForEachCell and ForEachRow never call the delegate in this stub; DevExpress calls it for
        /// every cell or row of the table.
        /// </summary>
        public void ForEachCell(TableCellProcessorDelegate cellProcessor)
        {
        }
        public void ForEachRow(TableRowProcessorDelegate rowProcessor)
        {
        }
        public void SetPreferredWidth(float width, WidthType widthType)
        {
        }
        public void Validate()
        {
        }
    }

    public partial class NativeTableCollection : TableCollection
    {
        public List<Table> Items { get; } = new List<Table>();
        public IEnumerator<Table> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Table this[int index] => Items[index];
        public Table First => Items.FirstOrDefault();
        public Table Last => Items.LastOrDefault();
        public IReadOnlyList<Table> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
        /// <summary>
        /// This always returns null, unlike DevExpress, which returns the cell that contains the
        /// position.
        /// </summary>
        public TableCell GetTableCell(DocumentPosition position) => default(TableCell);
        public void Remove(Table table) => Items.Remove(table);
    }

    public partial class NativeShapeFormat : ShapeFormat
    {
        public bool HasText { get; set; }
        public TextBox TextBox { get; set; }
    }

    public partial class NativeShape : Shape
    {
        public string Name { get; set; }
        public DocumentRange Range { get; set; }
        public SizeF Size { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public PointF Offset { get; set; }
        public ShapeType Type { get; set; }
        public ShapeFormat ShapeFormat { get; set; } = new NativeShapeFormat();
    }

    public partial class NativeTextBox : TextBox
    {
        public SubDocument Document { get; set; }
    }

    public partial class NativeShapeCollection : ShapeCollection
    {
        public List<Shape> Items { get; } = new List<Shape>();
        public IEnumerator<Shape> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Shape this[int index] => Items[index];
        public Shape this[string name] => Items.FirstOrDefault(i => NativeHelpers.NameOf(i) == name);
        /// <summary>
        /// This returns null rather than a list, unlike DevExpress, which returns the shapes that
        /// belong to that document.
        /// </summary>
        public IReadOnlyList<Shape> Get(SubDocument document) => default(IReadOnlyList<Shape>);
        /// <summary>
        /// The position is ignored, and the new NativeShape's ShapeFormat has no TextBox;
        /// DevExpress inserts a text box at that position.
        /// </summary>
        public Shape InsertTextBox(DocumentPosition position) => NativeHelpers.AddNew(Items, new NativeShape());
        public void Remove(Shape shape) => Items.Remove(shape);
    }

    public partial class NativeDocumentImage : DocumentImage
    {
        public DocumentRange Range { get; set; }
        public SizeF Size { get; set; }
    }

    public partial class NativeDocumentImageCollection : DocumentImageCollection
    {
        public List<DocumentImage> Items { get; } = new List<DocumentImage>();
        public IEnumerator<DocumentImage> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public DocumentImage this[int index] => Items[index];
        public IReadOnlyList<DocumentImage> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
        /// <summary>
        /// Both the position and the image are ignored, so the new NativeDocumentImage has no Range
        /// and an empty Size; DevExpress inserts the picture at that position.
        /// </summary>
        public DocumentImage Insert(DocumentPosition position, Image image) => NativeHelpers.AddNew(Items, new NativeDocumentImage());
    }

    public partial class NativeComment : Comment
    {
        public DocumentRange Range { get; set; }
        public string Author { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// BeginUpdate returns null here, and EndUpdate discards its argument; DevExpress returns
        /// the comment's content for editing and applies it.
        /// </summary>
        public SubDocument BeginUpdate() => default(SubDocument);
        public void EndUpdate(SubDocument document)
        {
        }
    }

    public partial class NativeCommentCollection : CommentCollection
    {
        public List<Comment> Items { get; } = new List<Comment>();
        public IEnumerator<Comment> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public Comment this[int index] => Items[index];
        public IReadOnlyList<Comment> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
        public void Remove(Comment comment) => Items.Remove(comment);
    }

    public partial class NativeDocumentProperties : DocumentProperties
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
    }

    public partial class NativeDocumentVariableCollection : DocumentVariableCollection
    {
        public List<KeyValuePair<string, object>> Items { get; } = new List<KeyValuePair<string, object>>();
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public void Clear() => Items.Clear();
    }

    public partial class NativeAbstractNumberingList : AbstractNumberingList
    {
        public int Id { get; set; }
        public int Index { get; set; }
    }

    public partial class NativeAbstractNumberingListCollection : AbstractNumberingListCollection
    {
        public List<AbstractNumberingList> Items { get; } = new List<AbstractNumberingList>();
        public IEnumerator<AbstractNumberingList> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public AbstractNumberingList this[int index] => Items[index];
        public AbstractNumberingList Add() => NativeHelpers.AddNew(Items, new NativeAbstractNumberingList());
    }

    public partial class NativeNumberingList : NumberingList
    {
        public int Index { get; set; }
        public int AbstractNumberingListIndex { get; set; }
    }

    public partial class NativeNumberingListCollection : NumberingListCollection
    {
        public List<NumberingList> Items { get; } = new List<NumberingList>();
        public IEnumerator<NumberingList> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public NumberingList this[int index] => Items[index];
        /// <summary>
        /// The abstractNumberingListIndex argument is never passed to the new list; DevExpress
        /// creates a list that refers to that abstract list.
        /// </summary>
        public NumberingList Add(int abstractNumberingListIndex) => NativeHelpers.AddNew(Items, new NativeNumberingList());
    }

    public partial class NativeRevision : Revision
    {
        public DocumentRange Range { get; set; }
        public string Author { get; set; }
        public DateTime DateTime { get; set; }
    }

    public partial class NativeRevisionCollection : RevisionCollection
    {
        public List<Revision> Items { get; } = new List<Revision>();
        public IEnumerator<Revision> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        /// <summary>
        /// Neither overload of AcceptAll or RejectAll changes Items or the text here; DevExpress
        /// applies or drops the tracked changes.
        /// </summary>
        public void AcceptAll()
        {
        }
        public void RejectAll()
        {
        }
        public void AcceptAll(SubDocument document)
        {
        }
        public void RejectAll(SubDocument document)
        {
        }
    }

    public partial class NativeSelectionCollection : SelectionCollection
    {
        public List<DocumentRange> Items { get; } = new List<DocumentRange>();
        public IEnumerator<DocumentRange> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public DocumentRange this[int index] => Items[index];
        public void RemoveAt(int index) => Items.RemoveAt(index);
        public void Clear() => Items.Clear();
    }

    public partial class NativeSubDocument : SubDocument
    {
        public BookmarkCollection Bookmarks { get; set; } = new NativeBookmarkCollection();
        public FieldCollection Fields { get; set; } = new NativeFieldCollection();
        public HyperlinkCollection Hyperlinks { get; set; } = new NativeHyperlinkCollection();
        public ParagraphCollection Paragraphs { get; set; } = new NativeParagraphCollection();
        public TableCollection Tables { get; set; } = new NativeTableCollection();
        public ShapeCollection Shapes { get; set; } = new NativeShapeCollection();
        public DocumentImageCollection Images { get; set; } = new NativeDocumentImageCollection();
        public CommentCollection Comments { get; set; } = new NativeCommentCollection();
        public CharacterStyleCollection CharacterStyles { get; set; } = new NativeCharacterStyleCollection();
        public ParagraphStyleCollection ParagraphStyles { get; set; } = new NativeParagraphStyleCollection();
        public TableStyleCollection TableStyles { get; set; } = new NativeTableStyleCollection();
        /// <summary>
        /// Copy, Cut and Paste do nothing in this stub, unlike DevExpress, which works with the
        /// clipboard.
        /// </summary>
        public void Copy(DocumentRange range)
        {
        }
        public void Cut(DocumentRange range)
        {
        }
        public void Paste(DocumentRange range)
        {
        }
        public void EndUpdateCharacters(CharacterProperties properties)
        {
        }
        public void EndUpdateParagraphs(ParagraphProperties properties)
        {
        }
    }

    public partial class NativeDocument : Document
    {
        public SelectionCollection Selections { get; set; } = new NativeSelectionCollection();
        public SectionCollection Sections { get; set; } = new NativeSectionCollection();
        public DocumentProperties DocumentProperties { get; set; } = new NativeDocumentProperties();
        public DocumentVariableCollection Variables { get; set; } = new NativeDocumentVariableCollection();
        public AbstractNumberingListCollection AbstractNumberingLists { get; set; } = new NativeAbstractNumberingListCollection();
        public NumberingListCollection NumberingLists { get; set; } = new NativeNumberingListCollection();
        public Color PageBackColor { get; set; } = Color.Empty;
        public bool DifferentOddAndEvenPages { get; set; }
        public RevisionCollection Revisions { get; set; } = new NativeRevisionCollection();
        public TablePropertiesBase DefaultTableProperties { get; set; }
        public bool ShowPageBackground { get; set; }
        public CharacterPropertiesBase DefaultCharacterProperties { get; set; }
        public ParagraphPropertiesBase DefaultParagraphProperties { get; set; }
        public DevExpress.Office.DocumentUnit Unit { get; set; }
        /// <summary>
        /// No ExportToPdf overload writes anything here, so the file or stream gets no PDF, unlike
        /// in DevExpress.
        /// </summary>
        public void ExportToPdf(string fileName)
        {
        }
        public void ExportToPdf(Stream stream)
        {
        }
        public void ExportToPdf(Stream stream, DevExpress.XtraPrinting.PdfExportOptions options)
        {
        }
        public void UpdateAllFields()
        {
        }
        public void UpdateAllFields(bool updateFieldsInHeadersFooters)
        {
        }
        public SubDocument CreateNewDocument() => default(SubDocument);
    }

    public partial class NativeCharacterProperties : NativeFormattingProperties, CharacterProperties
    {
        public string Style { get; set; }
    }

    public partial class NativeParagraphProperties : NativeFormattingProperties, ParagraphProperties
    {
        public string Style { get; set; }
    }

    public partial class NativeTableBorderBase : TableBorderBase
    {
        public Color LineColor { get; set; } = Color.Empty;
        public float LineThickness { get; set; }
        public TableBorderLineStyle LineStyle { get; set; }
    }

    public partial class NativeTableBorder : NativeTableBorderBase, TableBorder
    {

    }

    public partial class NativeTableCellBorder : NativeTableBorderBase, TableCellBorder
    {

    }

    public partial class NativeTableBorders : TableBorders
    {
        public TableBorder Left { get; set; } = new NativeTableBorder();
        public TableBorder Right { get; set; } = new NativeTableBorder();
        public TableBorder Top { get; set; } = new NativeTableBorder();
        public TableBorder Bottom { get; set; } = new NativeTableBorder();
        public TableBorder InsideHorizontalBorder { get; set; } = new NativeTableBorder();
        public TableBorder InsideVerticalBorder { get; set; } = new NativeTableBorder();
    }

    public partial class NativeTableCellBorders : TableCellBorders
    {
        public TableCellBorder Left { get; set; } = new NativeTableCellBorder();
        public TableCellBorder Right { get; set; } = new NativeTableCellBorder();
        public TableCellBorder Top { get; set; } = new NativeTableCellBorder();
        public TableCellBorder Bottom { get; set; } = new NativeTableCellBorder();
    }

    public partial class NativeCharacterStyle : NativeFormattingProperties, CharacterStyle
    {
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public bool Primary { get; set; }
        public CharacterStyle Parent { get; set; }
        public ParagraphStyle LinkedStyle { get; set; }
    }

    public partial class NativeParagraphStyle : NativeFormattingProperties, ParagraphStyle
    {
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public bool Primary { get; set; }
        public ParagraphStyle Parent { get; set; }
        public ParagraphStyle NextStyle { get; set; }
        public CharacterStyle LinkedStyle { get; set; }
        public int NumberingListIndex { get; set; }
        public int ListLevelIndex { get; set; }
    }

    public partial class NativeTableConditionalStyle : NativeFormattingProperties, TableConditionalStyle
    {

    }

    public partial class NativeTableConditionalStyleProperties : TableConditionalStyleProperties
    {
        /// <summary>
        /// CreateConditionalStyle and the indexer always return null here; DevExpress returns the
        /// conditional style for that condition.
        /// </summary>
        public TableConditionalStyle CreateConditionalStyle(ConditionalTableStyleFormattingTypes condition) => default(TableConditionalStyle);
        public TableStyle Owner { get; set; }
        public TableConditionalStyle this[ConditionalTableStyleFormattingTypes condition] => default(TableConditionalStyle);
    }

    public partial class NativeTableStyle : NativeFormattingProperties, TableStyle
    {
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
        public bool Primary { get; set; }
        public TableStyle Parent { get; set; }
        public TableConditionalStyleProperties ConditionalStyleProperties { get; set; } = new NativeTableConditionalStyleProperties();
    }

    public partial class NativeCharacterStyleCollection : CharacterStyleCollection
    {
        public List<CharacterStyle> Items { get; } = new List<CharacterStyle>();
        public IEnumerator<CharacterStyle> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public CharacterStyle this[int index] => Items[index];
        public CharacterStyle this[string name] => Items.FirstOrDefault(i => NativeHelpers.NameOf(i) == name);
        public CharacterStyle CreateNew() => new NativeCharacterStyle();
        public void Add(CharacterStyle style) => Items.Add(style);
        public void Delete(CharacterStyle style) => Items.Remove(style);
    }

    public partial class NativeParagraphStyleCollection : ParagraphStyleCollection
    {
        public List<ParagraphStyle> Items { get; } = new List<ParagraphStyle>();
        public IEnumerator<ParagraphStyle> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public ParagraphStyle this[int index] => Items[index];
        public ParagraphStyle this[string name] => Items.FirstOrDefault(i => NativeHelpers.NameOf(i) == name);
        public ParagraphStyle CreateNew() => new NativeParagraphStyle();
        public void Add(ParagraphStyle style) => Items.Add(style);
        public void Delete(ParagraphStyle style) => Items.Remove(style);
    }

    public partial class NativeTableStyleCollection : TableStyleCollection
    {
        public List<TableStyle> Items { get; } = new List<TableStyle>();
        public IEnumerator<TableStyle> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
        public int Count => Items.Count;
        public TableStyle this[int index] => Items[index];
        public TableStyle this[string name] => Items.FirstOrDefault(i => NativeHelpers.NameOf(i) == name);
        public TableStyle CreateNew() => new NativeTableStyle();
        public void Add(TableStyle style) => Items.Add(style);
        public void Delete(TableStyle style) => Items.Remove(style);
    }
}
