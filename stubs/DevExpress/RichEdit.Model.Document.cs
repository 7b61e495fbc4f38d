// Stands in for DevExpress RichEdit's document model classes (DevExpress.XtraRichEdit.Model): the
// document model, its piece tables, paragraphs, runs, sections, tables and bookmarks. Each holds the
// lists and values put in it; nothing here edits or lays out a document the way the real engine does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using DevExpress.Office;
using DevExpress.Office.Drawing;
using DevExpress.Office.Utils;
using DevExpress.XtraRichEdit.Layout;

namespace DevExpress.XtraRichEdit.Model
{
    /// <summary>The whole document: its main piece table, sections, styles and lists.</summary>
    public class DocumentModel : DocumentModelBase
    {
        public DocumentModel()
        {
            MainPieceTable = new PieceTable(this);
            AddService<DevExpress.XtraRichEdit.Services.IShapeImageService>(new DevExpress.XtraRichEdit.Services.ShapeImageService());
        }

        public PieceTable MainPieceTable { get; }
        public SectionCollection Sections { get; } = new SectionCollection();
        public NumberingListCollection NumberingLists { get; } = new NumberingListCollection();
        public AbstractNumberingListCollection AbstractNumberingLists { get; } = new AbstractNumberingListCollection();
        public DocumentHistory History { get; } = new DocumentHistory();
        public FontCache FontCache { get; } = new FontCache();
        public float ScreenDpi { get; set; } = 96f;
        public FormattingMarkVisibilityOptions FormattingMarkVisibilityOptions { get; } = new FormattingMarkVisibilityOptions();

        public SectionIndex FindSectionIndex(DocumentLogPosition logPosition)
        {
            for (var i = 0; i < Sections.Count; i++)
                if (Sections[i].LastParagraphIndex >= MainPieceTable.FindParagraphIndex(logPosition))
                    return new SectionIndex(i);
            return new SectionIndex(Sections.Count - 1);
        }


        public DocumentCache Cache { get; } = new DocumentCache();
        public AnnotationOptions AnnotationOptions { get; } = new AnnotationOptions();
        public Selection Selection { get; set; }
        public PieceTable ActivePieceTable => Selection?.PieceTable ?? MainPieceTable;
        internal bool ShowFieldCodes { get; private set; }
        internal void ToggleAllFieldCodes(bool showCodes) => ShowFieldCodes = showCodes;

        internal void EnsureImageLoadComplete()
        {
        }
        public ColorCollection Colors { get; } = new ColorCollection();

        public Color GetColor(int colorIndex) => colorIndex >= 0 && colorIndex < Colors.Count ? Colors[colorIndex] : Color.Empty;
        /// <summary>
        /// BeginUpdate and EndUpdate only keep a counter here: EndUpdate cannot take it below zero,
        /// and reaching zero raises nothing. The real DocumentModel applies and reports the batched
        /// changes when the last update ends.
        /// </summary>
        public void BeginUpdate() => UpdateLevel++;
        public void EndUpdate() => UpdateLevel = Math.Max(0, UpdateLevel - 1);
        public int UpdateLevel { get; private set; }

        /// <summary>A model to export from: a new model, handed to the action given.</summary>
        public DocumentModel CreateDocumentModelForExport(Action<DocumentModel> initialize)
        {
            var model = new DocumentModel();
            initialize?.Invoke(model);
            return model;
        }
    }

    public class DocumentModelBase
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public DocumentModelUnitConverter UnitConverter { get; } = new DocumentModelUnitConverter();
        public DevExpress.Office.Layout.DocumentLayoutUnitConverter LayoutUnitConverter { get; } = new DevExpress.Office.Layout.DocumentLayoutUnitConverter();

        public T GetService<T>() where T : class => _services.TryGetValue(typeof(T), out var service) ? (T)service : null;
        public void AddService<T>(T service) where T : class => _services[typeof(T)] = service;
    }

    public class FormattingMarkVisibilityOptions
    {
        internal bool ShowHiddenText { get; set; }
    }

    public class DocumentHistory
    {
        public void Clear() { }

        public bool Modified { get; set; }

        /// <summary>The stand-in keeps no undo stack, so nothing can be undone or redone.</summary>
        public bool CanUndo => false;

        public bool CanRedo => false;

        public event EventHandler OperationCompleted;

        /// <summary>The control completes an operation for each edit typed into it.</summary>
        internal void RaiseOperationCompleted() => OperationCompleted?.Invoke(this, EventArgs.Empty);
    }

    public struct SectionIndex
    {
        private readonly int _value;

        public SectionIndex(int value)
        {
            _value = value;
        }

        public static explicit operator int(SectionIndex index) => index._value;
        public override string ToString() => _value.ToString();
    }

    /// <summary>The text and runs of one story of the document: the body, a header, a footer, a text box, a note.</summary>
    public class PieceTable
    {
        public PieceTable(DocumentModel documentModel)
        {
            DocumentModel = documentModel;
        }

        public DocumentModel DocumentModel { get; }
        public ParagraphCollection Paragraphs { get; } = new ParagraphCollection();
        public TextRunCollection Runs { get; } = new TextRunCollection();
        public BookmarkCollection Bookmarks { get; } = new BookmarkCollection();
        public StringBuilder TextBuffer { get; } = new StringBuilder();
        public bool IsMain => ReferenceEquals(DocumentModel?.MainPieceTable, this);
        public bool IsFootNote { get; set; }
        public bool IsEndNote { get; set; }
        public bool IsTextBox { get; set; }
        public bool IsHeaderFooter { get; set; }
        public bool IsEmpty => TextBuffer.Length == 0;
        public DocumentLogPosition DocumentStartLogPosition => DocumentLogPosition.Zero;
        public DocumentLogPosition DocumentEndLogPosition => new DocumentLogPosition(Math.Max(0, TextBuffer.Length - 1));

        public ParagraphIndex FindParagraphIndex(DocumentLogPosition logPosition)
        {
            for (var i = 0; i < Paragraphs.Count; i++)
                if (Paragraphs[i].EndLogPosition >= logPosition)
                    return new ParagraphIndex(i);
            return new ParagraphIndex(Math.Max(0, Paragraphs.Count - 1));
        }

        public string GetPlainText(DocumentLogPosition start, int length)
        {
            var from = Math.Min(((DevExpress.Utils.IConvertToInt<DocumentLogPosition>)start).ToInt(), TextBuffer.Length);
            return TextBuffer.ToString(from, Math.Max(0, Math.Min(length, TextBuffer.Length - from)));
        }


        internal void ChangeCellStartParagraphIndex(TableCell cell, ParagraphIndex paragraphIndex) => cell.StartParagraphIndex = paragraphIndex;

        /// <summary>
        /// This method and the four insert methods below ignore the log position and the layout
        /// flags. Each only appends a run to Runs, with a null paragraph and no characters added to
        /// TextBuffer, so paragraph and run positions do not change. The real piece table inserts
        /// the object at the given position in the text.
        /// </summary>
        public void InsertInlinePicture(DocumentLogPosition logPosition, OfficeImage image) => Runs.Add(new InlinePictureRun(null) { Image = image });
        public void InsertDrawingPicture(DocumentLogPosition logPosition, ModelPicture picture, bool inline, bool layoutInCell) => Runs.Add(new FloatingObjectAnchorRun(null) { DrawingObject = picture, Inline = inline });
        public void InsertDrawingShape(DocumentLogPosition logPosition, ModelShape shape, bool inline, bool isTextBox, bool layoutInCell) => Runs.Add(new FloatingObjectAnchorRun(null) { DrawingObject = shape, Inline = inline });
        public void InsertDrawingGroup(DocumentLogPosition logPosition, ModelGroup group, bool inline) => Runs.Add(new FloatingObjectAnchorRun(null) { DrawingObject = group, Inline = inline });
        public void InsertDrawingConnector(DocumentLogPosition logPosition, ModelConnector connector, bool inline, bool isTextBox, bool layoutInCell) => Runs.Add(new FloatingObjectAnchorRun(null) { DrawingObject = connector, Inline = inline });
    }

    /// <summary>A list that holds what is added, indexed by a model index type.</summary>
    public class IndexedList<TIndex, T> : List<T> where TIndex : struct, DevExpress.Utils.IConvertToInt<TIndex>
    {
        public T this[TIndex index] => this[((DevExpress.Utils.IConvertToInt<TIndex>)index).ToInt()];
        public T First => Count == 0 ? default(T) : this[0];
        public T Last => Count == 0 ? default(T) : this[Count - 1];
    }

    public class ParagraphCollection : IndexedList<ParagraphIndex, Paragraph>
    {
        /// <summary>The index of the paragraph that holds a position.</summary>
        public ParagraphIndex SearchByLogPosition(DocumentLogPosition logPosition)
        {
            for (var i = 0; i < Count; i++)
                if (this[i].LogPosition <= logPosition && logPosition <= this[i].EndLogPosition)
                    return new ParagraphIndex(i);
            return new ParagraphIndex(-1);
        }
    }

    public class TextRunCollection : IndexedList<RunIndex, TextRunBase>
    {
        public List<TextRunBase> InnerList => this;
    }

    public class SectionCollection : List<Section>
    {
        public Section this[SectionIndex index] => this[(int)index];
    }

    public class BookmarkCollection : List<Bookmark>
    {
    }

    public class NumberingListCollection : IndexedList<NumberingListIndex, NumberingList>
    {
    }

    public class AbstractNumberingListCollection : IndexedList<AbstractNumberingListIndex, AbstractNumberingList>
    {
    }

    public class NumberingList
    {
        public AbstractNumberingListIndex AbstractNumberingListIndex { get; set; }
        public List<ListLevel> Levels { get; } = new List<ListLevel>();
    }

    public class AbstractNumberingList
    {
        public List<ListLevel> Levels { get; } = new List<ListLevel>();
    }

    /// <summary>A list level that may restart its numbering at a value of its own.</summary>
    public interface IOverrideListLevel
    {
        bool OverrideStart { get; }
        int NewStart { get; }
    }

    public class ListLevel : IOverrideListLevel
    {
        public ListLevelProperties ListLevelProperties { get; } = new ListLevelProperties();
        public bool OverrideStart { get; set; }
        public int NewStart { get; set; }
    }

    public class ListLevelProperties
    {
        public DevExpress.Office.NumberConverters.NumberingFormat Format { get; set; }
        public int Start { get; set; }
    }

    /// <summary>A paragraph of a piece table and the formatting put on it.</summary>
    public class Paragraph
    {
        public Paragraph(PieceTable pieceTable)
        {
            PieceTable = pieceTable;
        }

        public PieceTable PieceTable { get; }
        public DocumentModel DocumentModel => PieceTable?.DocumentModel;
        public ParagraphIndex Index { get; set; }
        public DocumentLogPosition LogPosition { get; set; }
        public int Length { get; set; }
        public DocumentLogPosition EndLogPosition => LogPosition + Math.Max(0, Length - 1);
        public RunIndex FirstRunIndex { get; set; }
        public RunIndex LastRunIndex { get; set; }
        public ParagraphAlignment Alignment { get; set; }
        public int LeftIndent { get; set; }
        public int RightIndent { get; set; }
        public int FirstLineIndent { get; set; }
        public ParagraphFirstLineIndent FirstLineIndentType { get; set; }
        public int SpacingBefore { get; set; }
        public int SpacingAfter { get; set; }
        public ParagraphLineSpacing LineSpacingType { get; set; }
        public float LineSpacingMultiplier { get; set; } = 1f;
        public bool RightToLeft { get; set; }
        public bool ContextualSpacing { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public int ListLevelIndex { get; set; }
        public NumberingListIndex NumberingListIndex { get; set; } = new NumberingListIndex(-1);
        public bool IsInList() => ((DevExpress.Utils.IConvertToInt<NumberingListIndex>)NumberingListIndex).ToInt() >= 0;
        public TableCell GetCell() => Cell;
        public TableCell Cell { get; set; }
        public ParagraphStyle ParagraphStyle { get; set; } = new ParagraphStyle();
        public TabFormattingInfo GetTabs() => Tabs;
        public TabFormattingInfo Tabs { get; } = new TabFormattingInfo();

        public AbstractNumberingListIndex GetAbstractNumberingListIndex()
        {
            var index = ((DevExpress.Utils.IConvertToInt<NumberingListIndex>)NumberingListIndex).ToInt();
            return index >= 0 && index < DocumentModel.NumberingLists.Count ? DocumentModel.NumberingLists[index].AbstractNumberingListIndex : new AbstractNumberingListIndex(-1);
        }

        public int LineSpacing { get; set; }
        public BorderInfo TopBorder { get; set; } = new BorderInfo();
        public BorderInfo BottomBorder { get; set; } = new BorderInfo();
        public BorderInfo LeftBorder { get; set; } = new BorderInfo();
        public BorderInfo RightBorder { get; set; } = new BorderInfo();
        public bool Hidden { get; set; }
        public bool IsHidden() => Hidden;
        /// <summary>
        /// Returns fresh, default formatting that ignores the paragraph's runs and styles, so every
        /// field is empty or zero and Scale is 100. The real paragraph merges the formatting from
        /// its style chain.
        /// </summary>
        public MergedCharacterProperties GetMergedCharacterProperties() => new MergedCharacterProperties(new MergedCharacterFormattingInfo());
    }

    public struct NumberingListIndex : DevExpress.Utils.IConvertToInt<NumberingListIndex>
    {
        private readonly int _value;

        public NumberingListIndex(int value)
        {
            _value = value;
        }

        int DevExpress.Utils.IConvertToInt<NumberingListIndex>.ToInt() => _value;
        NumberingListIndex DevExpress.Utils.IConvertToInt<NumberingListIndex>.FromInt(int value) => new NumberingListIndex(value);
    }

    /// <summary>A table style of the model, known by its name.</summary>
    public class TableStyle
    {
        public string StyleName { get; set; } = string.Empty;
    }

    /// <summary>A paragraph style of the model, known by its name.</summary>
    public class ParagraphStyle
    {
        public string StyleName { get; set; } = string.Empty;
    }

    public class TabFormattingInfo : List<TabInfo>
    {
    }

    public class TabInfo
    {
        public int Position { get; set; }
        public TabAlignmentType Alignment { get; set; }
        public bool Deleted { get; set; }

        public TabLeaderType Leader { get; set; }
    }

    /// <summary>A run of text (or an object) with its character formatting.</summary>
    public abstract class TextRunBase : DevExpress.XtraRichEdit.Layout.IRunVisual
    {
        UnderlineType DevExpress.XtraRichEdit.Layout.IRunVisual.UnderlineType => FontUnderlineType;

        protected TextRunBase(Paragraph paragraph)
        {
            Paragraph = paragraph;
        }

        public Paragraph Paragraph { get; }
        public PieceTable PieceTable => Paragraph?.PieceTable;
        public int StartIndex { get; set; }
        public int Length { get; set; }
        public string FontName { get; set; }
        public float DoubleFontSize { get; set; }
        public float FontSize => DoubleFontSize / 2f;
        public bool FontBold { get; set; }
        public bool FontItalic { get; set; }
        public UnderlineType FontUnderlineType { get; set; }
        public StrikeoutType FontStrikeoutType { get; set; }
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Color UnderlineColor { get; set; } = Color.Empty;
        public bool AllCaps { get; set; }
        public bool SmallCaps { get; set; }
        public bool Hidden { get; set; }
        public CharacterFormattingScript Script { get; set; }
        public virtual string GetPlainText(StringBuilder textBuffer) => textBuffer.ToString(Math.Min(StartIndex, textBuffer.Length), Math.Max(0, Math.Min(Length, textBuffer.Length - StartIndex)));
        /// <summary>The run's characters from offset <paramref name="from"/> to offset <paramref name="to"/>, both included.</summary>
        public string GetText(StringBuilder textBuffer, int from, int to) => textBuffer.ToString(StartIndex + from, Math.Max(0, Math.Min(to - from + 1, textBuffer.Length - StartIndex - from)));

        public int FontCacheIndex { get; set; }
        public int ForeColorIndex { get; set; }
        public int Scale { get; set; } = 100;
        public int Spacing { get; set; }
        public int VerticalOffset { get; set; }
    }

    public class TextRun : TextRunBase
    {
        public TextRun(Paragraph paragraph) : base(paragraph)
        {
        }
    }

    public class ParagraphRun : TextRunBase
    {
        public ParagraphRun(Paragraph paragraph) : base(paragraph)
        {
        }
    }

    public class SectionRun : TextRunBase
    {
        public SectionRun(Paragraph paragraph) : base(paragraph)
        {
        }
    }

    public class InlinePictureRun : TextRunBase
    {
        public InlinePictureRun(Paragraph paragraph) : base(paragraph)
        {
        }

        public OfficeImage Image { get; set; }
    }

    public interface IDrawingObject
    {
    }

    /// <summary>A run that anchors a floating object (a picture, a shape, a text box) in the text.</summary>
    public class DrawingObjectContainerRun : TextRunBase
    {
        public DrawingObjectContainerRun(Paragraph paragraph) : base(paragraph)
        {
        }

        public IDrawingObject DrawingObject { get; set; }

        public bool Inline { get; set; }
        public TextWrapProperties TextWrap { get; } = new TextWrapProperties();
        public DrawingObjectContainerProperties ContainerProperties { get; } = new DrawingObjectContainerProperties();
        public DocumentModelPosition GetPosition() => new DocumentModelPosition(PieceTable);
    }

    public abstract class DrawingObjectRun : DrawingObjectContainerRun
    {
        protected DrawingObjectRun(Paragraph paragraph) : base(paragraph)
        {
        }
    }

    public class FloatingObjectAnchorRun : DrawingObjectContainerRun
    {
        public FloatingObjectAnchorRun(Paragraph paragraph) : base(paragraph)
        {
        }
    }

    /// <summary>A section of the document: its page, margins and paragraphs.</summary>
    public class Section
    {
        public Section(DocumentModel documentModel)
        {
            DocumentModel = documentModel;
        }

        public DocumentModel DocumentModel { get; }
        public ParagraphIndex FirstParagraphIndex { get; set; }
        public ParagraphIndex LastParagraphIndex { get; set; }
        public SectionMargins Margins { get; } = new SectionMargins();
        public SectionPage Page { get; } = new SectionPage();
        public SectionHeaders Headers { get; } = new SectionHeaders();
        public SectionFooters Footers { get; } = new SectionFooters();
    }

    public class SectionMargins
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int HeaderOffset { get; set; }
        public int FooterOffset { get; set; }
    }

    public class SectionPage
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Landscape { get; set; }
    }

    public abstract class SectionHeaderFooterBase
    {
        public PieceTable PieceTable { get; set; }
        public DevExpress.XtraRichEdit.API.Native.HeaderFooterType Type { get; set; }
    }

    public class SectionHeader : SectionHeaderFooterBase
    {
    }

    public class SectionFooter : SectionHeaderFooterBase
    {
    }

    public class SectionHeaders : List<SectionHeader>
    {
    }

    public class SectionFooters : List<SectionFooter>
    {
    }

    /// <summary>A named span of a piece table.</summary>
    public class Bookmark : BookmarkBase
    {
        public Bookmark(PieceTable pieceTable, DocumentLogPosition start, DocumentLogPosition end) : base(pieceTable, start, end)
        {
        }

        public string Name { get; set; }
    }

    public abstract class BookmarkBase
    {
        protected BookmarkBase(PieceTable pieceTable, DocumentLogPosition start, DocumentLogPosition end)
        {
            PieceTable = pieceTable;
            Start = start;
            End = end;
        }

        public PieceTable PieceTable { get; }
        public DocumentLogPosition Start { get; set; }
        public DocumentLogPosition End { get; set; }
        public DocumentLogPosition NormalizedStart => Start <= End ? Start : End;
        public DocumentLogPosition NormalizedEnd => Start <= End ? End : Start;
        public int Length => NormalizedEnd - NormalizedStart;
        public RunInfo Interval => new RunInfo(new DocumentModelPosition(PieceTable) { LogPosition = NormalizedStart }, new DocumentModelPosition(PieceTable) { LogPosition = NormalizedEnd });
        public Paragraph GetStartParagraph() => PieceTable.Paragraphs.Count == 0 ? null : PieceTable.Paragraphs[PieceTable.FindParagraphIndex(NormalizedStart)];
        public Paragraph GetEndParagraph() => PieceTable.Paragraphs.Count == 0 ? null : PieceTable.Paragraphs[PieceTable.FindParagraphIndex(NormalizedEnd)];
    }

    /// <summary>A span between two positions.</summary>
    public class RunInfo
    {
        public RunInfo(DocumentModelPosition start, DocumentModelPosition end)
        {
            NormalizedStart = start;
            NormalizedEnd = end;
        }

        public DocumentModelPosition NormalizedStart { get; }
        public DocumentModelPosition NormalizedEnd { get; }
    }

    /// <summary>A table of a piece table: its rows and the table it is nested in.</summary>
    public class Table
    {
        public Table(PieceTable pieceTable)
        {
            PieceTable = pieceTable;
        }

        public PieceTable PieceTable { get; }
        public DocumentModel DocumentModel => PieceTable?.DocumentModel;
        public TableRowCollection Rows { get; } = new TableRowCollection();
        public TableCell ParentCell { get; set; }
        public TableRow FirstRow => Rows.Count == 0 ? null : Rows[0];
        public ParagraphIndex StartParagraphIndex { get; set; }
        public ParagraphIndex EndParagraphIndex { get; set; }

        public TableProperties TableProperties { get; } = new TableProperties();
        public WidthUnit CellSpacing { get; } = new WidthUnit();
        public WidthUnit PreferredWidth { get; } = new WidthUnit();
        public WidthUnit TableIndent { get; } = new WidthUnit();
        public TableLayoutType TableLayout { get; set; }
        public TableRowAlignment TableAlignment { get; set; }
        public int ShadingInfoIndex { get; set; }
    }

    public class TableRowCollection : List<TableRow>
    {
        public TableRow First => Count == 0 ? null : this[0];
        public TableRow Last => Count == 0 ? null : this[Count - 1];
    }

    public class TableRow
    {
        public TableRow(Table table)
        {
            Table = table;
        }

        public Table Table { get; }
        public TableCellCollection Cells { get; } = new TableCellCollection();
        public int IndexInTable => Table.Rows.IndexOf(this);

        public PieceTable PieceTable => Table?.PieceTable;
        public RunIndex FirstRunIndex { get; set; }
        public RunIndex LastRunIndex { get; set; }
        public HeightUnit Height { get; } = new HeightUnit();
        public TableRowProperties Properties { get; } = new TableRowProperties();
        public TableRowAlignment TableRowAlignment { get; set; }
    }

    public class TableCellCollection : List<TableCell>
    {
        public TableCell First => Count == 0 ? null : this[0];
        public TableCell Last => Count == 0 ? null : this[Count - 1];
    }

    public class TableCell
    {
        public TableCell(TableRow row)
        {
            Row = row;
        }

        public TableRow Row { get; }
        public Table Table => Row?.Table;
        public ParagraphIndex StartParagraphIndex { get; set; }
        public ParagraphIndex EndParagraphIndex { get; set; }
        public int GridColumnIndex { get; set; }
        public int GridRowIndex => Row?.IndexInTable ?? 0;
        public int ColumnSpan { get; set; } = 1;
        public MergingState VerticalMerging { get; set; }

        public TableCellProperties Properties { get; } = new TableCellProperties();
        public WidthUnit PreferredWidth { get; } = new WidthUnit();
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool NoWrap { get; set; }
        public int ShadingInfoIndex { get; set; }
        public bool IsFirstCellInTable => Table != null && ReferenceEquals(Table.Rows.First?.Cells.First, this);
        public bool IsLastCellInTable => Table != null && ReferenceEquals(Table.Rows.Last?.Cells.Last, this);
        /// <summary>
        /// These margin getters and the border getters below return only what was set on this cell.
        /// The real cell falls back to the table, the table style and the defaults where the cell
        /// sets nothing.
        /// </summary>
        public MarginUnitBase GetActualLeftMargin() => Properties.CellMargins.Left;
        public MarginUnitBase GetActualRightMargin() => Properties.CellMargins.Right;
        public MarginUnitBase GetActualTopMargin() => Properties.CellMargins.Top;
        public MarginUnitBase GetActualBottomMargin() => Properties.CellMargins.Bottom;
        public BorderBase GetActualLeftCellBorder() => Properties.Borders.LeftBorder;
        public BorderBase GetActualRightCellBorder() => Properties.Borders.RightBorder;
        public BorderBase GetActualTopCellBorder() => Properties.Borders.TopBorder;
        public BorderBase GetActualBottomCellBorder() => Properties.Borders.BottomBorder;
    }

    public enum MergingState { None, Continue, Restart }

    /// <summary>A language setting of text.</summary>
    public struct LangInfo : IEquatable<LangInfo>
    {
        public LangInfo(System.Globalization.CultureInfo latin, System.Globalization.CultureInfo bidi, System.Globalization.CultureInfo eastAsia)
        {
            Latin = latin;
            Bidi = bidi;
            EastAsia = eastAsia;
        }

        public System.Globalization.CultureInfo Latin { get; }
        public System.Globalization.CultureInfo Bidi { get; }
        public System.Globalization.CultureInfo EastAsia { get; }

        public bool Equals(LangInfo other) => Equals(Latin, other.Latin) && Equals(Bidi, other.Bidi) && Equals(EastAsia, other.EastAsia);
        public override bool Equals(object obj) => obj is LangInfo other && Equals(other);
        public override int GetHashCode() => (Latin?.GetHashCode() ?? 0) ^ (Bidi?.GetHashCode() ?? 0) ^ (EastAsia?.GetHashCode() ?? 0);
        public static bool operator ==(LangInfo a, LangInfo b) => a.Equals(b);
        public static bool operator !=(LangInfo a, LangInfo b) => !a.Equals(b);
    }

    public interface IBorderInfo
    {
        BorderLineStyle Style { get; }
        Color Color { get; }
        int Width { get; }

        string GetHtmlColor(DocumentModel documentModel);
        string GetHtmlStyle();
    }

    /// <summary>A border: its line style, colour and width.</summary>
    public class BorderBase : IBorderInfo
    {
        public BorderLineStyle Style { get; set; }
        public Color Color { get; set; }
        public int Width { get; set; }

        public Color GetColor(DocumentModel documentModel) => Color;

        public int Offset { get; set; }
        public string GetHtmlColor(DocumentModel documentModel) => System.Drawing.ColorTranslator.ToHtml(Color);
        public string GetHtmlStyle() => Style == BorderLineStyle.Double ? "double" : Style == BorderLineStyle.Dotted ? "dotted" : Style == BorderLineStyle.Dashed ? "dashed" : Style == BorderLineStyle.None || Style == BorderLineStyle.Nil ? "none" : "solid";
    }

    public class ModelShape : IDrawingObject
    {
        public Color FillColor { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }
        public int RotationAngle { get; set; }
        public TextBoxContentType TextBox { get; set; }
        public BodyProperties BodyProperties { get; } = new BodyProperties();
        public ShapeProperties ShapeProperties { get; } = new ShapeProperties();
        public DrawingShapeProperties DrawingShapeProperties { get; } = new DrawingShapeProperties();
        public Rectangle GetRenderBounds() => new Rectangle(0, 0, Width, Height);
        public OfficeImage GetCachedImage(Rectangle bounds) => null;
    }

    public class ModelPicture : IDrawingObject
    {
        internal bool DrawPictureOnly { get; set; }
        public OfficeImage Image { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }
        public int RotationAngle { get; set; }
    }

    public class ModelConnector : IDrawingObject
    {
    }

    public class ModelWatermark : IDrawingObject
    {
        public OfficeImage GetCachedImage(Rectangle bounds) => null;
    }

    public class Outline
    {
        public Color Color { get; set; }
        public int Width { get; set; }

        public OutlineCompoundType CompoundType { get; set; }
        public OutlineDashing Dashing { get; set; }

        public IDrawingFill Fill { get; set; }
    }

    public class DrawingObjectContainerProperties
    {
        public int HorizontalOffset { get; set; }
        public int VerticalOffset { get; set; }
        public DrawingObjectHorizontalPositionAlignment HorizontalPositionAlignment { get; set; }
    }

    public class MergedCharacterFormattingInfo
    {
        public string FontName { get; set; }
        public float DoubleFontSize { get; set; }
        public bool FontBold { get; set; }
        public bool FontItalic { get; set; }
        public UnderlineType FontUnderlineType { get; set; }
        public StrikeoutType FontStrikeoutType { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public CharacterFormattingScript Script { get; set; }
        public bool AllCaps { get; set; }

        public int ForeColorIndex { get; set; }
        public bool Hidden { get; set; }
        public int Scale { get; set; } = 100;
        public bool SmallCaps { get; set; }
        public int Spacing { get; set; }
        public int VerticalOffset { get; set; }
    }

    public class WidthUnit
    {
        public WidthUnitType Type { get; set; }
        public int Value { get; set; }
    }

}

namespace DevExpress.XtraRichEdit.Model
{
    public enum TabLeaderType { None, Dots, MiddleDots, Hyphens, Underline, ThickLine, EqualSign }
    public enum DrawingObjectTextWrapType { None, Square, Through, Tight, TopAndBottom, Inline }
    public enum DrawingObjectHorizontalPositionAlignment { None, Left, Center, Right, Inside, Outside }
    public enum OutlineCompoundType { Single, Double, ThickThin, ThinThick, Triple }
    public enum OutlineDashing { Solid, Dot, Dash, LongDash, DashDot, LongDashDot, LongDashDotDot, SystemDash, SystemDot, SystemDashDot, SystemDashDotDot }

    public class ColorCollection : List<Color>
    {
    }

    public class DocumentCache
    {
        public ShadingInfoCache ShadingInfoCache { get; } = new ShadingInfoCache();
    }

    public class ShadingInfoCache : List<ShadingInfo>
    {
        public new ShadingInfo this[int index] => index >= 0 && index < Count ? base[index] : new ShadingInfo();
    }

    /// <summary>A shading: a fill colour.</summary>
    public class ShadingInfo
    {
        public Color Fill { get; set; } = Color.Empty;
        public Color CalculateActualColor(DocumentModel documentModel) => Fill;
    }

    public interface IDrawingFill
    {
    }

    public class DrawingSolidFill : IDrawingFill
    {
        public DrawingColor Color { get; set; } = new DrawingColor();
    }

    public class DrawingColor
    {
        public Color FinalColor { get; set; }
    }

    public class AnnotationOptions
    {
        public DevExpress.XtraRichEdit.CommentOptions Comments { get; } = new DevExpress.XtraRichEdit.CommentOptions();
    }

    /// <summary>The editor's selection in the model: the piece table it is in.</summary>
    public class Selection
    {
        public Selection(PieceTable pieceTable)
        {
            PieceTable = pieceTable;
        }

        public PieceTable PieceTable { get; }
    }

    public class ModelGroup : IDrawingObject
    {
    }

    public class TextBoxContent
    {
        public TextBoxContent(PieceTable pieceTable)
        {
            PieceTable = pieceTable;
        }

        public PieceTable PieceTable { get; }
    }

    public class TextBoxContentType
    {
        public TextBoxContent Content { get; set; }
    }

    public class BodyProperties
    {
        public RectangleOffset Inset { get; set; }

        public DevExpress.Office.DrawingML.DrawingTextVerticalTextType VerticalText { get; set; }
    }

    /// <summary>Four distances: left, top, right, bottom.</summary>
    public struct RectangleOffset
    {
        public RectangleOffset(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public class ShapeProperties
    {
        public Outline Outline { get; } = new Outline();
    }

    public class DrawingShapeProperties
    {
        public bool TextBox { get; set; }
    }

    public class TextWrapProperties
    {
        public DrawingObjectTextWrapType Type { get; set; }
    }

    public class TableProperties
    {
        public bool RightToLeft { get; set; }
        public TablePropertiesOptions Info { get; } = new TablePropertiesOptions();
    }

    public class TableRowProperties
    {
        public bool UseTableRowAlignment { get; set; }

        public bool UseHeight { get; set; }
    }

    public class TableCellProperties
    {
        public bool UsePreferredWidth { get; set; }
        public CellMargins CellMargins { get; } = new CellMargins();
        public TableCellBorders Borders { get; } = new TableCellBorders();
    }

    public class CellMargins
    {
        public MarginUnitBase Left { get; } = new MarginUnitBase();
        public MarginUnitBase Right { get; } = new MarginUnitBase();
        public MarginUnitBase Top { get; } = new MarginUnitBase();
        public MarginUnitBase Bottom { get; } = new MarginUnitBase();
    }

    public class TableCellBorders
    {
        public BorderBase LeftBorder { get; } = new BorderBase();
        public BorderBase RightBorder { get; } = new BorderBase();
        public BorderBase TopBorder { get; } = new BorderBase();
        public BorderBase BottomBorder { get; } = new BorderBase();
    }

    public class MarginUnitBase : WidthUnit
    {
    }

    public class HeightUnit
    {
        public int Value { get; set; }
    }

    public class BorderInfo : BorderBase
    {
    }

    /// <summary>The character formatting that applies to a span, merged from its styles.</summary>
    public class MergedCharacterProperties
    {
        public MergedCharacterProperties(MergedCharacterFormattingInfo info)
        {
            Info = info;
        }

        public MergedCharacterFormattingInfo Info { get; }
    }
}

namespace DevExpress.XtraRichEdit.Export.Html
{
    /// <summary>Writes sizes as css values.</summary>
    public class HtmlStyleHelper
    {
        public string GetHtmlSizeInPoints(float value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
        public static string GetHtmlSizeInPercents(int value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%";
    }
}
