// Stands in for DevExpress RichEdit's implementation of the document API
// (DevExpress.XtraRichEdit.API.Native.Implementation): the document, its sub-documents, ranges and
// positions, each tied to the model object it stands for. A sub-document holds its text in its piece
// table's buffer; inserting and deleting text edit that buffer and nothing else (no runs, no layout).
// An OpenXml (.docx) file is read and written through OpenXmlFormat.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.API.Native.Implementation
{
    /// <summary>
    /// Keeps each sub-document's text as one plain buffer, with positions and ranges as offsets
    /// clamped to its length; bookmarks are the only objects whose offsets follow text edits.
    /// Paragraph, section, table and field objects sit in their own lists apart from the text, and
    /// formatting calls change nothing, unlike the library, which keeps all of these in step with
    /// the content. Markup formats are taken as raw text; only OpenXml goes through a reader and
    /// writer.
    /// </summary>
    internal static class NativeHelpers
    {
        public static T AddNew<T, TItem>(List<T> items, TItem item) where TItem : T
        {
            items.Add(item);
            return item;
        }

        public static string NameOf(object item)
        {
            switch (item)
            {
                case Bookmark bookmark: return bookmark.Name;
                case CharacterStyle style: return style.Name;
                case ParagraphStyle style: return style.Name;
                case TableStyle style: return style.Name;
                case Shape shape: return shape.Name;
                default: return null;
            }
        }

        public static bool IsInside(object item, DocumentRange range)
        {
            DocumentRange itemRange;
            switch (item)
            {
                case Bookmark bookmark: itemRange = bookmark.Range; break;
                case Field field: itemRange = field.Range; break;
                case Hyperlink hyperlink: itemRange = hyperlink.Range; break;
                case Paragraph paragraph: itemRange = paragraph.Range; break;
                case Table table: itemRange = table.Range; break;
                case DocumentImage image: itemRange = image.Range; break;
                case Comment comment: itemRange = comment.Range; break;
                default: return true;
            }

            return itemRange == null || range == null || (itemRange.Start.ToInt() >= range.Start.ToInt() && itemRange.End.ToInt() <= range.End.ToInt());
        }

        public static int ToInt(DocumentLogPosition position) => ((IConvertToInt<DocumentLogPosition>)position).ToInt();
    }

    /// <summary>A part of a document with its own text: the body, a header, a footer, a text box.</summary>
    public partial class NativeSubDocument
    {
        private NativeDocument _mainDocument;

        public NativeSubDocument()
            : this(new DocumentModel().MainPieceTable, null)
        {
        }

        public NativeSubDocument(PieceTable pieceTable, NativeDocument mainDocument)
        {
            PieceTable = pieceTable;
            _mainDocument = mainDocument;
            // Its one paragraph starts empty, at the start.
            ((NativeParagraphCollection)Paragraphs).Items.Add(new NativeParagraph(this, null) { Range = new NativeDocumentRange(this, 0, 0) });
        }

        public PieceTable PieceTable { get; }
        public DocumentModel DocumentModel => PieceTable.DocumentModel;
        internal NativeDocument MainDocument => _mainDocument ?? this as NativeDocument;
        public int UpdateLevel { get; private set; }
        protected System.Text.StringBuilder Buffer => PieceTable.TextBuffer;

        public DocumentRange Range => new NativeDocumentRange(this, 0, Buffer.Length);
        public SubDocumentType Type { get; set; }
        public SubDocumentType GetSubDocumentType() => Type;

        public void BeginUpdate() => UpdateLevel++;
        public void EndUpdate() => UpdateLevel = Math.Max(0, UpdateLevel - 1);

        public DocumentPosition CreatePosition(int start) => new NativeDocumentPosition(this, Clamp(start));
        public DocumentRange CreateRange(int start, int length) => new NativeDocumentRange(this, Clamp(start), Clamp(start + length));
        public DocumentRange CreateRange(DocumentPosition start, int length) => CreateRange(start.ToInt(), length);
        public DocumentRange CreateRange(DocumentPosition start, DocumentPosition end) => new NativeDocumentRange(this, Clamp(start.ToInt()), Clamp(end.ToInt()));

        public DocumentRange InsertText(DocumentPosition position, string text)
        {
            var at = Clamp(position.ToInt());
            Buffer.Insert(at, text ?? string.Empty);
            var length = text?.Length ?? 0;
            // A bookmark at or after the insertion moves with its text; one the insertion lands
            // inside grows.
            MoveBookmarks(start => start >= at ? start + length : start, end => end > at ? end + length : end);
            return new NativeDocumentRange(this, at, at + length);
        }

        private void MoveBookmarks(Func<int, int> moveStart, Func<int, int> moveEnd)
        {
            foreach (var bookmark in ((NativeBookmarkCollection)Bookmarks).Items.OfType<NativeBookmark>())
            {
                var start = bookmark.Range.Start.ToInt();
                var end = bookmark.Range.End.ToInt();
                bookmark.Range = new NativeDocumentRange(this, moveStart(start), Math.Max(moveStart(start), moveEnd(end)));
            }
        }

        public DocumentRange InsertSingleLineText(DocumentPosition position, string text) => InsertText(position, text);
        /// <summary>
        /// Inserts the HTML or RTF markup itself as plain text and ignores the insert options; the
        /// library parses the markup into formatted content.
        /// </summary>
        public DocumentRange InsertHtmlText(DocumentPosition position, string htmlText) => InsertText(position, htmlText);
        public DocumentRange InsertRtfText(DocumentPosition position, string rtfText) => InsertText(position, rtfText);
        public DocumentRange InsertRtfText(DocumentPosition position, string rtfText, InsertOptions insertOptions) => InsertText(position, rtfText);
        public DocumentRange AppendText(string text) => InsertText(CreatePosition(Buffer.Length), text);

        public DocumentRange InsertDocumentContent(DocumentPosition position, DocumentRange sourceRange) => InsertContent(position, sourceRange);
        public DocumentRange InsertDocumentContent(DocumentPosition position, DocumentRange sourceRange, InsertOptions insertOptions) => InsertContent(position, sourceRange);
        /// <summary>
        /// Inserts the text as it is, whatever the format; the library parses it in the given
        /// format first.
        /// </summary>
        public DocumentRange InsertDocumentContent(DocumentPosition position, string text, DocumentFormat format) => InsertText(position, text);
        public DocumentRange AppendDocumentContent(DocumentRange sourceRange) => InsertContent(CreatePosition(Buffer.Length), sourceRange);
        public DocumentRange AppendDocumentContent(DocumentRange sourceRange, InsertOptions insertOptions) => InsertContent(CreatePosition(Buffer.Length), sourceRange);

        /// <summary>Copies a range's text and the bookmarks inside it, moved to where the copy lands.</summary>
        private DocumentRange InsertContent(DocumentPosition position, DocumentRange sourceRange)
        {
            var inserted = InsertText(position, GetTextOf(sourceRange));
            if (sourceRange?.Start.BeginUpdateDocument() is NativeSubDocument source)
            {
                var offset = inserted.Start.ToInt() - sourceRange.Start.ToInt();
                foreach (var bookmark in ((NativeBookmarkCollection)source.Bookmarks).Items.Where(b => NativeHelpers.IsInside(b, sourceRange)).ToList())
                {
                    ((NativeBookmarkCollection)Bookmarks).Create(CreateRange(bookmark.Range.Start.ToInt() + offset, bookmark.Range.End.ToInt() - bookmark.Range.Start.ToInt()), bookmark.Name);
                }
            }

            return inserted;
        }
        /// <summary>
        /// Appends the file's raw text whatever the format, and nothing when the file does not
        /// exist; the library reads the file in the given format.
        /// </summary>
        public DocumentRange AppendDocumentContent(string fileName, DocumentFormat format) => AppendText(File.Exists(fileName) ? File.ReadAllText(fileName) : string.Empty);

        /// <summary>
        /// Adds a \r to the text but no paragraph object, so the paragraph returned is the one that
        /// already holds the position; the library creates a new paragraph there.
        /// </summary>
        public Paragraph InsertParagraph(DocumentPosition position)
        {
            InsertText(position, "\r");
            return Paragraphs.Get(position);
        }

        public void Delete(DocumentRange range)
        {
            var start = Clamp(range.Start.ToInt());
            var end = Clamp(range.End.ToInt());
            Buffer.Remove(start, end - start);
            // Bookmarks after the deleted text move back; what they marked inside it is gone.
            Func<int, int> move = position => position <= start ? position : Math.Max(start, position - (end - start));
            MoveBookmarks(move, move);
        }

        public void Replace(DocumentRange range, string text)
        {
            var position = range.Start;
            Delete(range);
            InsertText(position, text);
        }

        public string GetText(DocumentRange range)
        {
            var start = Clamp(range.Start.ToInt());
            return Buffer.ToString(start, Clamp(range.End.ToInt()) - start);
        }

        /// <summary>
        /// Returns fresh properties tied to no range, so whatever is set on them changes no text;
        /// the library's properties apply to the range given.
        /// </summary>
        public CharacterProperties BeginUpdateCharacters(DocumentRange range) => new NativeCharacterProperties();
        public CharacterProperties BeginUpdateCharacters(int start, int length) => new NativeCharacterProperties();
        public ParagraphProperties BeginUpdateParagraphs(DocumentRange range) => new NativeParagraphProperties();

        public DocumentRange[] FindAll(System.Text.RegularExpressions.Regex regex) => FindAll(regex, Range);

        public DocumentRange[] FindAll(System.Text.RegularExpressions.Regex regex, DocumentRange range) =>
            regex.Matches(GetText(range)).Cast<System.Text.RegularExpressions.Match>().Select(m => CreateRange(range.Start.ToInt() + m.Index, m.Length)).ToArray();

        /// <summary>
        /// Always gives the document's first section, whatever the position or sub-document; the
        /// library gives the section that holds the position.
        /// </summary>
        public Section GetSection(DocumentPosition position) => MainDocument?.Sections.FirstOrDefault();

        private string GetTextOf(DocumentRange range) => range?.Start.BeginUpdateDocument() is NativeSubDocument source ? source.GetText(range) : string.Empty;

        private int Clamp(int position) => Math.Max(0, Math.Min(position, Buffer.Length));
    }

    /// <summary>The main part of a document, with its sections, selection and document-wide settings.</summary>
    public partial class NativeDocument : NativeSubDocument
    {
        private readonly Dictionary<PieceTable, NativeSubDocument> _subDocuments = new Dictionary<PieceTable, NativeSubDocument>();

        public NativeDocument()
            : this(new DocumentModel(), null)
        {
        }

        public NativeDocument(DocumentModel documentModel, InnerRichEditDocumentServer documentServer) : base(documentModel.MainPieceTable, null)
        {
            DocumentServer = documentServer;
            ((NativeSectionCollection)Sections).Items.Add(new NativeSection(this, null));
            // A new document starts with its default formatting and paragraph style, as the engine's
            // documents do.
            DefaultCharacterProperties = new NativeDefaultCharacterProperties();
            DefaultParagraphProperties = new NativeDefaultParagraphProperties();
            DefaultTableProperties = new NativeFormattingProperties();
            ParagraphStyles.Add(new NativeParagraphStyle { Name = "Normal" });
        }

        internal InnerRichEditDocumentServer DocumentServer { get; }

        public DocumentRange Selection { get; set; }
        public DocumentPosition CaretPosition { get; set; }
        public int Length => Buffer.Length;

        public string Text
        {
            get => Buffer.ToString();
            set
            {
                Buffer.Clear();
                Buffer.Append(value);
            }
        }
        public bool IsEmpty => Buffer.Length == 0;

        public NativeSubDocument GetNativeSubDocument(PieceTable pieceTable)
        {
            if (ReferenceEquals(pieceTable, PieceTable))
                return this;
            if (!_subDocuments.TryGetValue(pieceTable, out var document))
                _subDocuments[pieceTable] = document = new NativeSubDocument(pieceTable, this);
            return document;
        }

        public NativeSubDocument GetNativeSubDocument(PieceTable pieceTable, DevExpress.XtraRichEdit.Model.Section section) => GetNativeSubDocument(pieceTable);

        public void ReleaseNativeSubDocument(NativeSubDocument document) => _subDocuments.Remove(document.PieceTable);

        public void SetSelection(DocumentPosition start, int length) => Selection = CreateRange(start, length);

        public Section AppendSection() => NativeHelpers.AddNew(((NativeSectionCollection)Sections).Items, new NativeSection(this, null));
        /// <summary>
        /// Ignores the position: a section is appended at the end and no section break goes into
        /// the text, while the library breaks the section at the position.
        /// </summary>
        public Section InsertSection(DocumentPosition position) => AppendSection();
        public void Delete(Section section) => ((NativeSectionCollection)Sections).Items.Remove(section);

        public void SetPageBackground(Color color) => PageBackColor = color;

        public void SetPageBackground(Color color, bool showPageBackground)
        {
            PageBackColor = color;
            ShowPageBackground = showPageBackground;
        }

        public void LoadDocument(string fileName) => LoadDocument(fileName, DocumentFormat.Undefined);

        public void LoadDocument(string fileName, DocumentFormat format)
        {
            using (var stream = File.OpenRead(fileName))
                LoadDocument(stream, format == DocumentFormat.Undefined && Path.GetExtension(fileName).Equals(".docx", StringComparison.OrdinalIgnoreCase) ? DocumentFormat.OpenXml : format);
        }

        /// <summary>Reads a .docx's paragraphs and bookmarks (OpenXml); any other format is read as the document's text.</summary>
        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            // Every format but OpenXml, RTF and HTML included, is taken as raw text; the library
            // parses each format it supports.
            Buffer.Clear();
            if (format != DocumentFormat.OpenXml)
            {
                Buffer.Append(new StreamReader(stream).ReadToEnd());
                return;
            }

            var bookmarks = (NativeBookmarkCollection)Bookmarks;
            bookmarks.Items.Clear();
            ((NativeParagraphStyleCollection)ParagraphStyles).Items.Clear();
            ((NativeCharacterStyleCollection)CharacterStyles).Items.Clear();
            ((NativeTableStyleCollection)TableStyles).Items.Clear();
            var loaded = new List<(string Name, int Start, int End)>();
            Buffer.Append(OpenXmlFormat.Read(stream, (name, start, end) => loaded.Add((name, start, end)), AddStyle));
            foreach (var bookmark in loaded)
                bookmarks.Create(CreateRange(bookmark.Start, bookmark.End - bookmark.Start), bookmark.Name);
        }

        /// <summary>Adds a loaded style by kind, under its parent when that one is loaded already (Word writes parents first).</summary>
        private void AddStyle(string kind, string name, string parent)
        {
            switch (kind)
            {
                case "paragraph":
                    ((NativeParagraphStyleCollection)ParagraphStyles).Items.Add(new NativeParagraphStyle { Name = name, Parent = ParagraphStyles[parent] });
                    break;
                case "character":
                    ((NativeCharacterStyleCollection)CharacterStyles).Items.Add(new NativeCharacterStyle { Name = name, Parent = CharacterStyles[parent] });
                    break;
                case "table":
                    ((NativeTableStyleCollection)TableStyles).Items.Add(new NativeTableStyle { Name = name, Parent = TableStyles[parent] });
                    break;
            }
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            using (var stream = File.Create(fileName))
                SaveDocument(stream, format);
        }

        /// <summary>Writes a .docx of the paragraphs, bookmarks and styles (OpenXml); any other format gets the document's text.</summary>
        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            if (format == DocumentFormat.OpenXml)
            {
                var styles = ParagraphStyles.Select(s => ("paragraph", s.Name, s.Parent?.Name))
                    .Concat(CharacterStyles.Select(s => ("character", s.Name, s.Parent?.Name)))
                    .Concat(TableStyles.Select(s => ("table", s.Name, s.Parent?.Name))).ToList();
                OpenXmlFormat.Write(stream, Buffer.ToString(), ((NativeBookmarkCollection)Bookmarks).Items.Select(b => (b.Name, b.Range.Start.ToInt(), b.Range.End.ToInt())).ToList(), styles);
                return;
            }

            // Other formats get the buffer as plain text, not the RTF or HTML markup the library
            // writes.
            var writer = new StreamWriter(stream);
            writer.Write(Buffer.ToString());
            writer.Flush();
        }

        public void AppendDocumentContent(Stream stream, DocumentFormat format) => AppendText(new StreamReader(stream).ReadToEnd());
    }

    /// <summary>A position in a sub-document.</summary>
    public class NativeDocumentPosition : DocumentPosition
    {
        public NativeDocumentPosition(NativeSubDocument document, int position)
        {
            Document = document;
            Position = position;
        }

        public NativeSubDocument Document { get; }
        public int Position { get; }
        public PieceTable PieceTable => Document.PieceTable;
        public DocumentLogPosition LogPosition => new DocumentLogPosition(Position);

        public override int ToInt() => Position;
        public override SubDocument BeginUpdateDocument() => Document;
        public override void EndUpdateDocument(SubDocument document)
        {
        }
    }

    /// <summary>A span of a sub-document between two positions.</summary>
    public partial class NativeDocumentRange
    {
        public NativeDocumentRange(NativeSubDocument document, int start, int end)
        {
            Document = document;
            NormalizedStart = new NativeDocumentPosition(document, Math.Min(start, end));
            NormalizedEnd = new NativeDocumentPosition(document, Math.Max(start, end));
        }

        public NativeSubDocument Document { get; }
        public PieceTable PieceTable => Document.PieceTable;
        public NativeDocumentPosition NormalizedStart { get; }
        public NativeDocumentPosition NormalizedEnd { get; }
        public DocumentPosition Start => NormalizedStart;
        public DocumentPosition End => NormalizedEnd;
        public int Length => NormalizedEnd.Position - NormalizedStart.Position;

        public bool Contains(DocumentPosition position) => position != null && position.ToInt() >= NormalizedStart.Position && position.ToInt() <= NormalizedEnd.Position;
        public SubDocument BeginUpdateDocument() => Document;
        public void EndUpdateDocument(SubDocument document)
        {
        }
    }

    public partial class NativeSection
    {
        private readonly Dictionary<(bool header, HeaderFooterType type), NativeSubDocument> _headersFooters = new Dictionary<(bool, HeaderFooterType), NativeSubDocument>();

        public NativeSection()
            : this(null, null)
        {
        }

        public NativeSection(NativeDocument document, DevExpress.XtraRichEdit.Model.Section innerSection)
        {
            Document = document;
            InnerSection = innerSection ?? new DevExpress.XtraRichEdit.Model.Section(document?.DocumentModel);
        }

        public NativeDocument Document { get; }
        public DevExpress.XtraRichEdit.Model.Section InnerSection { get; }
        public DocumentRange Range => Document?.Range;

        public bool HasHeader(HeaderFooterType type) => _headersFooters.ContainsKey((true, type));
        public bool HasFooter(HeaderFooterType type) => _headersFooters.ContainsKey((false, type));
        public SubDocument BeginUpdateHeader() => BeginUpdateHeader(HeaderFooterType.Primary);
        public SubDocument BeginUpdateHeader(HeaderFooterType type) => GetHeaderFooter(true, type);
        public SubDocument BeginUpdateFooter() => BeginUpdateFooter(HeaderFooterType.Primary);
        public SubDocument BeginUpdateFooter(HeaderFooterType type) => GetHeaderFooter(false, type);

        private NativeSubDocument GetHeaderFooter(bool header, HeaderFooterType type)
        {
            if (!_headersFooters.TryGetValue((header, type), out var document))
            {
                var pieceTable = new PieceTable(Document?.DocumentModel) { IsHeaderFooter = true };
                _headersFooters[(header, type)] = document = new NativeSubDocument(pieceTable, Document) { Type = header ? SubDocumentType.Header : SubDocumentType.Footer };
            }

            return document;
        }
    }

    public partial class NativeParagraph
    {
        public NativeParagraph()
            : this(null, null)
        {
        }

        public NativeParagraph(NativeSubDocument document, DevExpress.XtraRichEdit.Model.Paragraph innerParagraph)
        {
            Document = document;
            InnerParagraph = innerParagraph ?? new DevExpress.XtraRichEdit.Model.Paragraph(document?.PieceTable);
        }

        public NativeSubDocument Document { get; }
        public DevExpress.XtraRichEdit.Model.Paragraph InnerParagraph { get; }
    }

    public partial class NativeParagraphCollection
    {
        /// <summary>The paragraph that holds a position: the last one that starts at or before it.</summary>
        public Paragraph Get(DocumentPosition position) =>
            Items.LastOrDefault(p => p.Range == null || p.Range.Start.ToInt() <= position.ToInt()) ?? Items.FirstOrDefault();

        public IReadOnlyList<Paragraph> Get(DocumentRange range) => Items.Where(i => NativeHelpers.IsInside(i, range)).ToList();
    }

    public partial class NativeTable
    {
        public NativeTable()
            : this(null, null)
        {
        }

        public NativeTable(NativeSubDocument document, DevExpress.XtraRichEdit.Model.Table modelTable)
        {
            Document = document;
            ModelTable = modelTable ?? new DevExpress.XtraRichEdit.Model.Table(document?.PieceTable);
        }

        public NativeSubDocument Document { get; }
        public DevExpress.XtraRichEdit.Model.Table ModelTable { get; }
        public TableRow FirstRow => Rows.Count == 0 ? null : Rows[0];
        public TableRow LastRow => Rows.Count == 0 ? null : Rows[Rows.Count - 1];
        public TableCell this[int row, int column] => Cell(row, column);
        public TableCell Cell(int row, int column) => Rows[row].Cells[column];
    }

    public partial class NativeTableCell
    {
        public NativeTableCell()
            : this(null, null)
        {
        }

        public NativeTableCell(NativeSubDocument document, DevExpress.XtraRichEdit.Model.TableCell modelCell)
        {
            Document = document;
            ModelCell = modelCell;
        }

        public NativeSubDocument Document { get; }
        public DevExpress.XtraRichEdit.Model.TableCell ModelCell { get; }
    }

    public partial class NativeDocumentVariableCollection
    {
        public object this[string name] => Items.FirstOrDefault(i => i.Key == name).Value;
        public void Add(string name, object value) => Items.Add(new KeyValuePair<string, object>(name, value));
        public void Remove(string name) => Items.RemoveAll(i => i.Key == name);
    }

    public partial class NativeBookmarkCollection
    {
        public Bookmark Create(DocumentRange range, string name) => NativeHelpers.AddNew(Items, new NativeBookmark { Name = name, Range = range });

        public Bookmark Create(DocumentPosition start, int length, string name) =>
            Create(start.BeginUpdateDocument().CreateRange(start, length), name);
    }

    public partial class NativeFieldCollection
    {
        /// <summary>
        /// Inserts the code as plain text and sets only Range, leaving CodeRange unset; the library
        /// builds a field with separate code and result ranges.
        /// </summary>
        public Field Create(DocumentPosition start, string code) =>
            NativeHelpers.AddNew(Items, new NativeField { Range = start.BeginUpdateDocument().InsertText(start, code) });

        public Field Create(DocumentRange range) => NativeHelpers.AddNew(Items, new NativeField { Range = range, CodeRange = range });
    }

    public partial class NativeHyperlinkCollection
    {
        public Hyperlink Create(DocumentRange range) => NativeHelpers.AddNew(Items, new NativeHyperlink { Range = range });

        public Hyperlink Create(DocumentPosition start, int length) => Create(start.BeginUpdateDocument().CreateRange(start, length));
    }

    public partial class NativeCommentCollection
    {
        public Comment Create(DocumentRange range, string author) => NativeHelpers.AddNew(Items, new NativeComment { Range = range, Author = author });
    }

    public partial class NativeTableCollection
    {
        public Table Create(DocumentPosition position, int rowCount, int columnCount) => Create(position, rowCount, columnCount, AutoFitBehaviorType.AutoFitToContents);

        public Table Create(DocumentPosition position, int rowCount, int columnCount, AutoFitBehaviorType autoFitBehavior) =>
            Create(position, rowCount, columnCount, autoFitBehavior, 0);

        /// <summary>A table of empty cells, rows by columns, at the position given.</summary>
        public Table Create(DocumentPosition position, int rowCount, int columnCount, AutoFitBehaviorType autoFitBehavior, int fixedColumnWidths)
        {
            // The table gets an empty range at the position and the text gains no cell marks, so
            // every row and cell shares that one range; the library inserts the table's paragraphs
            // into the document.
            var table = new NativeTable(position.BeginUpdateDocument() as NativeSubDocument, null) { Range = position.BeginUpdateDocument().CreateRange(position, 0) };
            for (var r = 0; r < rowCount; r++)
            {
                var row = new NativeTableRow { Table = table, Index = r, Range = table.Range };
                for (var c = 0; c < columnCount; c++)
                    ((NativeTableCellCollection)row.Cells).Items.Add(new NativeTableCell { Row = row, Table = table, Index = c, Range = table.Range, ContentRange = table.Range });
                ((NativeTableRowCollection)table.Rows).Items.Add(row);
            }

            return NativeHelpers.AddNew(Items, table);
        }
    }

    public partial class NativeShape
    {
        internal DrawingObjectContainerProperties ContainerProperties { get; } = new DrawingObjectContainerProperties();
    }

    public partial class NativeTextBox
    {
        internal ModelShape ModelObject { get; set; } = new ModelShape();
    }

    /// <summary>Makes the API object of a model drawing object: a shape that holds it.</summary>
    internal class NativeDrawingObjectFactory
    {
        public NativeDrawingObjectFactory(NativeSubDocument document, object options)
        {
            Document = document;
        }

        public NativeSubDocument Document { get; }

        public DrawingObject Create(IDrawingObject modelObject, NativeShape parent) =>
            new NativeShape { Type = modelObject is ModelPicture ? ShapeType.Picture : ShapeType.Shape };
    }

    public partial class NativeSelectionCollection
    {
        public void Add(DocumentRange range) => Items.Add(range);
        public void Add(List<DocumentRange> ranges) => Items.AddRange(ranges);
    }

    /// <summary>The document's default character formatting.</summary>
    public class NativeDefaultCharacterProperties : NativeFormattingProperties
    {
    }

    /// <summary>The document's default paragraph formatting.</summary>
    public class NativeDefaultParagraphProperties : NativeFormattingProperties
    {
    }
}
