// Stands in for DevExpress RichEdit's document API (DevExpress.XtraRichEdit.API.Native): the document,
// its ranges, positions, paragraphs, sections, tables, bookmarks, fields and shapes, as interfaces the
// way the real API has them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.API.Native
{
    public enum SubDocumentType { Main, Header, Footer, TextBox, Comment, Footnote, EndNote }
    public enum HeaderFooterType { First, Odd, Primary = Odd, Even }
    public enum SectionStartType { Continuous, Column, NextPage, OddPage, EvenPage }
    public enum InsertOptions { KeepSourceFormatting, MatchDestinationFormatting, KeepTextOnly, UseDestinationStyles }

    /// <summary>A position in a document, compared by its offset.</summary>
    public abstract class DocumentPosition : IComparable<DocumentPosition>
    {
        public abstract int ToInt();
        public abstract SubDocument BeginUpdateDocument();
        public abstract void EndUpdateDocument(SubDocument document);

        public int CompareTo(DocumentPosition other) => ToInt().CompareTo(other?.ToInt() ?? 0);
        public override bool Equals(object obj) => obj is DocumentPosition other && other.ToInt() == ToInt();
        public override int GetHashCode() => ToInt();
        public override string ToString() => ToInt().ToString();

        public static bool operator ==(DocumentPosition a, DocumentPosition b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(DocumentPosition a, DocumentPosition b) => !(a == b);
        public static bool operator <(DocumentPosition a, DocumentPosition b) => a.ToInt() < b.ToInt();
        public static bool operator >(DocumentPosition a, DocumentPosition b) => a.ToInt() > b.ToInt();
        public static bool operator <=(DocumentPosition a, DocumentPosition b) => a.ToInt() <= b.ToInt();
        public static bool operator >=(DocumentPosition a, DocumentPosition b) => a.ToInt() >= b.ToInt();
    }

    public interface DocumentRange
    {
        DocumentPosition Start { get; }
        DocumentPosition End { get; }
        int Length { get; }
        bool Contains(DocumentPosition position);
        SubDocument BeginUpdateDocument();
        void EndUpdateDocument(SubDocument document);
    }

    /// <summary>A span given by its start and length.</summary>
    public class FixedRange
    {
        public FixedRange(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public int Start { get; }
        public int Length { get; }
    }

    public interface Bookmark
    {
        string Name { get; }
        DocumentRange Range { get; }
    }

    public interface ReadOnlyBookmarkCollection : IEnumerable<Bookmark>
    {
        int Count { get; }
        Bookmark this[int index] { get; }
        Bookmark this[string name] { get; }
        IReadOnlyList<Bookmark> Get(DocumentRange range);
    }

    public interface BookmarkCollection : ReadOnlyBookmarkCollection
    {
        Bookmark Create(DocumentRange range, string name);
        Bookmark Create(DocumentPosition start, int length, string name);
        void Remove(Bookmark bookmark);
        void Select(Bookmark bookmark);
    }

    public interface Field
    {
        DocumentRange Range { get; }
        DocumentRange CodeRange { get; }
        DocumentRange ResultRange { get; }
        bool ShowCodes { get; set; }
        bool Locked { get; set; }
        Field Parent { get; }
        void Update();
    }

    public interface FieldCollection : IEnumerable<Field>
    {
        int Count { get; }
        Field this[int index] { get; }
        Field Create(DocumentPosition start, string code);
        Field Create(DocumentRange range);
        IReadOnlyList<Field> Get(DocumentRange range);
        void Update();
        void Remove(Field field);
    }

    public interface Hyperlink
    {
        DocumentRange Range { get; }
        string NavigateUri { get; set; }
        string Anchor { get; set; }
        string ToolTip { get; set; }
        string Target { get; set; }
    }

    public interface HyperlinkCollection : IEnumerable<Hyperlink>
    {
        int Count { get; }
        Hyperlink this[int index] { get; }
        Hyperlink Create(DocumentRange range);
        Hyperlink Create(DocumentPosition start, int length);
        IReadOnlyList<Hyperlink> Get(DocumentRange range);
        void Remove(Hyperlink hyperlink);
    }

    public interface Paragraph
    {
        DocumentRange Range { get; }
        int Index { get; }
        ParagraphAlignment Alignment { get; set; }
        float LeftIndent { get; set; }
        float RightIndent { get; set; }
        float FirstLineIndent { get; set; }
        ParagraphFirstLineIndent FirstLineIndentType { get; set; }
        float SpacingBefore { get; set; }
        float SpacingAfter { get; set; }
        ParagraphLineSpacing LineSpacingType { get; set; }
        float LineSpacing { get; set; }
        float LineSpacingMultiplier { get; set; }
        int OutlineLevel { get; set; }
        bool KeepLinesTogether { get; set; }
        bool PageBreakBefore { get; set; }
        bool ContextualSpacing { get; set; }
        bool IsInList { get; }
        int ListIndex { get; set; }
        Color BackColor { get; set; }
        ParagraphStyle Style { get; set; }
        TabInfoCollection BeginUpdateTabs(bool onlyOwnTabs);
        void EndUpdateTabs(TabInfoCollection tabs);
        void Reset();
    }

    public interface ParagraphCollection : IEnumerable<Paragraph>
    {
        int Count { get; }
        Paragraph this[int index] { get; }
        Paragraph Get(DocumentPosition position);
        IReadOnlyList<Paragraph> Get(DocumentRange range);
        Paragraph Append();
        Paragraph Insert(DocumentPosition position);
    }

    public interface SectionPage
    {
        float Width { get; set; }
        float Height { get; set; }
        bool Landscape { get; set; }
        PaperKind PaperKind { get; set; }
    }

    public interface SectionMargins
    {
        float Left { get; set; }
        float Right { get; set; }
        float Top { get; set; }
        float Bottom { get; set; }
        float HeaderOffset { get; set; }
        float FooterOffset { get; set; }
    }

    public interface SectionPageNumbering
    {
        int FirstPageNumber { get; set; }
        bool ContinueNumbering { get; set; }
        NumberingFormat NumberingFormat { get; set; }
    }

    public enum NumberingFormat { Default, Decimal, UpperRoman, LowerRoman, UpperLetter, LowerLetter, Bullet, None }
    public enum LineNumberingRestart { NewPage, NewSection, Continuous }
    public enum NoteRestartType { Continuous, NewSection, NewPage }
    public enum FootnotePosition { BottomOfPage, BelowText, EndOfSection, EndOfDocument }

    public interface SectionLineNumbering
    {
        int CountBy { get; set; }
        float Distance { get; set; }
        LineNumberingRestart RestartType { get; set; }
        int Start { get; set; }
    }

    public interface SectionFootnoteOptions
    {
        FootnotePosition Position { get; set; }
        NoteRestartType RestartType { get; set; }
        NumberingFormat NumberingFormat { get; set; }
        int ColumnCount { get; set; }
        int StartNumber { get; set; }
    }

    public interface SectionEndnoteOptions
    {
        NoteRestartType RestartType { get; set; }
        NumberingFormat NumberingFormat { get; set; }
        int StartNumber { get; set; }
        bool Suppress { get; set; }
    }

    public class SectionColumn
    {
        public float Width { get; set; }
        public float Spacing { get; set; }
    }

    /// <summary>The columns of a section, in order.</summary>
    public class SectionColumnCollection : List<SectionColumn>
    {
    }

    /// <summary>
    /// Only reading and replacing the column list are offered here. The DevExpress interface also
    /// has CreateUniformColumns, which builds a set of evenly spaced columns from a page, a spacing
    /// and a count. This stub has no such method, so an even layout has to be built by hand as a
    /// SectionColumnCollection and passed to SetColumns.
    /// </summary>
    public interface SectionColumns
    {
        SectionColumnCollection GetColumns();
        void SetColumns(SectionColumnCollection columns);
    }

    public interface Section
    {
        DocumentRange Range { get; }
        SectionPage Page { get; }
        SectionMargins Margins { get; }
        SectionPageNumbering PageNumbering { get; }
        SectionStartType StartType { get; set; }
        bool DifferentFirstPage { get; set; }
        bool RightToLeft { get; set; }
        int FirstPageTray { get; set; }
        int OtherPagesTray { get; set; }
        SectionColumns Columns { get; }
        SectionLineNumbering LineNumbering { get; }
        SectionFootnoteOptions FootnoteOptions { get; }
        SectionEndnoteOptions EndnoteOptions { get; }
        Paragraph[] Paragraphs { get; }
        bool IsHeaderLinkedToNext(HeaderFooterType type);
        bool IsFooterLinkedToNext(HeaderFooterType type);
        void LinkHeaderToNext(HeaderFooterType type);
        void LinkFooterToNext(HeaderFooterType type);
        void UnlinkHeaderFromNext(HeaderFooterType type);
        void UnlinkFooterFromNext(HeaderFooterType type);
        bool HasHeader(HeaderFooterType type);
        bool HasFooter(HeaderFooterType type);
        SubDocument BeginUpdateHeader();
        SubDocument BeginUpdateHeader(HeaderFooterType type);
        void EndUpdateHeader(SubDocument document);
        SubDocument BeginUpdateFooter();
        SubDocument BeginUpdateFooter(HeaderFooterType type);
        void EndUpdateFooter(SubDocument document);
        bool IsHeaderLinkedToPrevious();
        bool IsHeaderLinkedToPrevious(HeaderFooterType type);
        bool IsFooterLinkedToPrevious();
        bool IsFooterLinkedToPrevious(HeaderFooterType type);
        void LinkHeaderToPrevious();
        void LinkHeaderToPrevious(HeaderFooterType type);
        void LinkFooterToPrevious();
        void LinkFooterToPrevious(HeaderFooterType type);
        void UnlinkHeaderFromPrevious();
        void UnlinkHeaderFromPrevious(HeaderFooterType type);
        void UnlinkFooterFromPrevious();
        void UnlinkFooterFromPrevious(HeaderFooterType type);
    }

    public interface SectionCollection : IEnumerable<Section>
    {
        int Count { get; }
        Section this[int index] { get; }
        Section InsertSection(DocumentPosition position);
    }

    public interface TableCell
    {
        DocumentRange Range { get; }
        DocumentRange ContentRange { get; }
        TableRow Row { get; }
        Table Table { get; }
        int Index { get; }
        TableCell Next { get; }
        TableCell Previous { get; }
        float Width { get; set; }
        float PreferredWidth { get; set; }
        WidthType PreferredWidthType { get; set; }
        Color BackgroundColor { get; set; }
        TableCellVerticalAlignment VerticalAlignment { get; set; }
        TableCellBorders Borders { get; }
        TableStyle Style { get; set; }
        int ColumnSpan { get; }
        int RowSpan { get; }
        float TopPadding { get; set; }
        float BottomPadding { get; set; }
        float LeftPadding { get; set; }
        float RightPadding { get; set; }
        float Height { get; set; }
        bool NoWrap { get; set; }
        void Split(int rows, int columns);
        void Delete();
    }

    public interface TableCellCollection : IEnumerable<TableCell>
    {
        int Count { get; }
        TableCell this[int index] { get; }
        TableCell First { get; }
        TableCell Last { get; }
        TableCell Append();
        TableCell InsertAfter(int index);
        void RemoveAt(int index);
    }

    public interface TableRow
    {
        DocumentRange Range { get; }
        TableCellCollection Cells { get; }
        TableCell this[int column] { get; }
        Table Table { get; }
        int Index { get; }
        TableCell FirstCell { get; }
        TableCell LastCell { get; }
        TableRow Next { get; }
        TableRow Previous { get; }
        float Height { get; set; }
        bool BreakAcrossPages { get; set; }
        void Delete();
    }

    public interface TableRowCollection : IEnumerable<TableRow>
    {
        int Count { get; }
        TableRow this[int index] { get; }
        TableRow First { get; }
        TableRow Last { get; }
        TableRow Append();
        TableRow InsertAfter(int index);
        void RemoveAt(int index);
    }

    public interface Table
    {
        DocumentRange Range { get; }
        TableRowCollection Rows { get; }
        TableRow FirstRow { get; }
        TableRow LastRow { get; }
        TableCell this[int row, int column] { get; }
        TableCell Cell(int row, int column);
        TableStyle Style { get; set; }
        TableBorders Borders { get; }
        TableLayoutType TableLayout { get; set; }
        TableRowAlignment TableAlignment { get; set; }
        float PreferredWidth { get; set; }
        WidthType PreferredWidthType { get; set; }
        float LeftPadding { get; set; }
        float RightPadding { get; set; }
        float TopPadding { get; set; }
        float BottomPadding { get; set; }
        float Indent { get; set; }
        Color TableBackgroundColor { get; set; }
        TableCell ParentCell { get; }
        void BeginUpdate();
        void EndUpdate();
        void MergeCells(TableCell mergeFrom, TableCell mergeTo);
        void ForEachCell(TableCellProcessorDelegate cellProcessor);
        void ForEachRow(TableRowProcessorDelegate rowProcessor);
        void SetPreferredWidth(float width, WidthType widthType);
        void Validate();
    }

    public delegate void TableCellProcessorDelegate(TableCell cell, int rowIndex, int cellIndex);
    public delegate void TableRowProcessorDelegate(TableRow row, int rowIndex);

    public interface TableCollection : IEnumerable<Table>
    {
        int Count { get; }
        Table this[int index] { get; }
        Table First { get; }
        Table Last { get; }
        Table Create(DocumentPosition position, int rowCount, int columnCount);
        Table Create(DocumentPosition position, int rowCount, int columnCount, AutoFitBehaviorType autoFitBehavior);
        Table Create(DocumentPosition position, int rowCount, int columnCount, AutoFitBehaviorType autoFitBehavior, int fixedColumnWidths);
        IReadOnlyList<Table> Get(DocumentRange range);
        TableCell GetTableCell(DocumentPosition position);
        void Remove(Table table);
    }

    public enum AutoFitBehaviorType { AutoFitToContents, AutoFitToWindow, FixedColumnWidth }

    public interface ShapeFormat
    {
        bool HasText { get; }
        TextBox TextBox { get; }
    }

    public interface DrawingObject
    {
        ShapeType Type { get; }
        ShapeFormat ShapeFormat { get; }
    }

    public interface Shape : DrawingObject
    {
        string Name { get; set; }
        DocumentRange Range { get; }
        SizeF Size { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        PointF Offset { get; set; }
    }

    public enum ShapeType { Picture, TextBox, Shape, Group, Chart }

    public interface TextBox
    {
        SubDocument Document { get; }
    }

    public interface ShapeCollection : IEnumerable<Shape>
    {
        int Count { get; }
        Shape this[int index] { get; }
        Shape this[string name] { get; }
        IReadOnlyList<Shape> Get(SubDocument document);
        Shape InsertTextBox(DocumentPosition position);
        void Remove(Shape shape);
    }

    public interface DocumentImage
    {
        DocumentRange Range { get; }
        SizeF Size { get; set; }
    }

    public interface DocumentImageCollection : IEnumerable<DocumentImage>
    {
        int Count { get; }
        DocumentImage this[int index] { get; }
        IReadOnlyList<DocumentImage> Get(DocumentRange range);
        DocumentImage Insert(DocumentPosition position, Image image);
    }

    public interface Comment
    {
        DocumentRange Range { get; }
        string Author { get; set; }
        DateTime Date { get; set; }
        SubDocument BeginUpdate();
        void EndUpdate(SubDocument document);
    }

    public interface CommentCollection : IEnumerable<Comment>
    {
        int Count { get; }
        Comment this[int index] { get; }
        Comment Create(DocumentRange range, string author);
        IReadOnlyList<Comment> Get(DocumentRange range);
        void Remove(Comment comment);
    }

    public interface DocumentProperties
    {
        string Title { get; set; }
        string Author { get; set; }
        string Subject { get; set; }
        string Description { get; set; }
    }

    public interface DocumentVariableCollection : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }
        object this[string name] { get; }
        void Add(string name, object value);
        void Remove(string name);
        void Clear();
    }

    public interface AbstractNumberingList
    {
        int Id { get; set; }
        int Index { get; }
    }

    public interface AbstractNumberingListCollection : IEnumerable<AbstractNumberingList>
    {
        int Count { get; }
        AbstractNumberingList this[int index] { get; }
        AbstractNumberingList Add();
    }

    public interface NumberingList
    {
        int Index { get; }
        int AbstractNumberingListIndex { get; }
    }

    public interface NumberingListCollection : IEnumerable<NumberingList>
    {
        int Count { get; }
        NumberingList this[int index] { get; }
        NumberingList Add(int abstractNumberingListIndex);
    }

    public interface Revision
    {
        DocumentRange Range { get; }
        string Author { get; }
        DateTime DateTime { get; }
    }

    public interface RevisionCollection : IEnumerable<Revision>
    {
        int Count { get; }
        void AcceptAll();
        void RejectAll();
        void AcceptAll(SubDocument document);
        void RejectAll(SubDocument document);
    }

    /// <summary>The ranges selected in a document.</summary>
    public interface SelectionCollection : IEnumerable<DocumentRange>
    {
        int Count { get; }
        DocumentRange this[int index] { get; }
        void Add(DocumentRange range);
        void Add(List<DocumentRange> ranges);
        void RemoveAt(int index);
        void Clear();
    }

    public interface SubDocument
    {
        DocumentRange Range { get; }
        SubDocumentType Type { get; }
        BookmarkCollection Bookmarks { get; }
        FieldCollection Fields { get; }
        HyperlinkCollection Hyperlinks { get; }
        ParagraphCollection Paragraphs { get; }
        TableCollection Tables { get; }
        ShapeCollection Shapes { get; }
        DocumentImageCollection Images { get; }
        CommentCollection Comments { get; }
        CharacterStyleCollection CharacterStyles { get; }
        ParagraphStyleCollection ParagraphStyles { get; }
        TableStyleCollection TableStyles { get; }
        void BeginUpdate();
        void EndUpdate();
        DocumentPosition CreatePosition(int start);
        DocumentRange CreateRange(int start, int length);
        DocumentRange CreateRange(DocumentPosition start, int length);
        DocumentRange CreateRange(DocumentPosition start, DocumentPosition end);
        DocumentRange InsertText(DocumentPosition position, string text);
        DocumentRange InsertRtfText(DocumentPosition position, string rtfText);
        DocumentRange InsertRtfText(DocumentPosition position, string rtfText, InsertOptions insertOptions);
        DocumentRange InsertDocumentContent(DocumentPosition position, DocumentRange sourceRange);
        DocumentRange InsertDocumentContent(DocumentPosition position, DocumentRange sourceRange, InsertOptions insertOptions);
        DocumentRange InsertDocumentContent(DocumentPosition position, string text, DocumentFormat format);
        DocumentRange AppendDocumentContent(DocumentRange sourceRange);
        DocumentRange AppendDocumentContent(DocumentRange sourceRange, InsertOptions insertOptions);
        DocumentRange AppendDocumentContent(string fileName, DocumentFormat format);
        Paragraph InsertParagraph(DocumentPosition position);
        void Delete(DocumentRange range);
        void Replace(DocumentRange range, string text);
        void Copy(DocumentRange range);
        void Cut(DocumentRange range);
        void Paste(DocumentRange range);
        string GetText(DocumentRange range);
        CharacterProperties BeginUpdateCharacters(DocumentRange range);
        CharacterProperties BeginUpdateCharacters(int start, int length);
        void EndUpdateCharacters(CharacterProperties properties);
        ParagraphProperties BeginUpdateParagraphs(DocumentRange range);
        void EndUpdateParagraphs(ParagraphProperties properties);
        DocumentRange[] FindAll(System.Text.RegularExpressions.Regex regex);
        DocumentRange[] FindAll(System.Text.RegularExpressions.Regex regex, DocumentRange range);
        Section GetSection(DocumentPosition position);
        SubDocumentType GetSubDocumentType();
    }

    public interface Document : SubDocument
    {
        DocumentRange Selection { get; set; }
        SelectionCollection Selections { get; }
        DocumentPosition CaretPosition { get; set; }
        SectionCollection Sections { get; }
        DocumentProperties DocumentProperties { get; }
        DocumentVariableCollection Variables { get; }
        AbstractNumberingListCollection AbstractNumberingLists { get; }
        NumberingListCollection NumberingLists { get; }
        Color PageBackColor { get; set; }
        bool DifferentOddAndEvenPages { get; set; }
        RevisionCollection Revisions { get; }
        TablePropertiesBase DefaultTableProperties { get; }
        bool ShowPageBackground { get; set; }
        CharacterPropertiesBase DefaultCharacterProperties { get; }
        ParagraphPropertiesBase DefaultParagraphProperties { get; }
        DevExpress.Office.DocumentUnit Unit { get; set; }
        string Text { get; set; }
        bool IsEmpty { get; }
        void LoadDocument(string fileName);
        void LoadDocument(string fileName, DocumentFormat format);
        void LoadDocument(Stream stream, DocumentFormat format);
        void SaveDocument(string fileName, DocumentFormat format);
        void SaveDocument(Stream stream, DocumentFormat format);
        void AppendDocumentContent(Stream stream, DocumentFormat format);
        Section AppendSection();
        Section InsertSection(DocumentPosition position);
        void Delete(Section section);
        void ExportToPdf(string fileName);
        void ExportToPdf(Stream stream);
        void ExportToPdf(Stream stream, DevExpress.XtraPrinting.PdfExportOptions options);
        void SetSelection(DocumentPosition start, int length);
        void SetPageBackground(Color color);
        void SetPageBackground(Color color, bool showPageBackground);
        void UpdateAllFields();
        void UpdateAllFields(bool updateFieldsInHeadersFooters);
        SubDocument CreateNewDocument();

        int Length { get; }
    }

}
