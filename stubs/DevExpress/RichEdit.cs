// Stands in for DevExpress RichEdit's top-level types (DevExpress.XtraRichEdit and its Internal,
// Services, Mouse, Utils, SpellChecker namespaces): the document server, the inner control and the
// services that the parts reach. They hold a document and the options set on them; none formats,
// lays out or draws a document.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Office;
using DevExpress.Portable.Input;
using DevExpress.Utils;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Mouse;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentLayoutUnit { Document, Twip, Pixel }
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Mht, WordML, OpenDocument, Doc, ePub, Xml }
    public enum DocumentCapability { Default, Disabled, Enabled, Hidden }
    public enum RichEditCommentVisibility { Auto, Visible, Hidden }
    public enum RichEditRulerVisibility { Auto, Visible, Hidden }
    public enum HitTestSearchOption { None = 0, IgnoreExtraSpaceX = 1 }

    /// <summary>The editor that commands and services work on.</summary>
    public interface IRichEditControl
    {
        Document Document { get; }
        DocumentModel DocumentModel { get; }
        InnerRichEditControl InnerControl { get; }
        bool ReadOnly { get; set; }
        float DpiX { get; }
        float DpiY { get; }
    }

    public interface IRichEditDocumentServer : IDisposable
    {
        Document Document { get; }
        DocumentUnit Unit { get; set; }
        float DpiX { get; }
        float DpiY { get; }
        void CreateNewDocument();
        bool LoadDocument(string fileName);
        bool LoadDocument(string fileName, DocumentFormat documentFormat);
        bool LoadDocument(System.IO.Stream stream, DocumentFormat documentFormat);
        void SaveDocument(string fileName, DocumentFormat documentFormat);
        void SaveDocument(System.IO.Stream stream, DocumentFormat documentFormat);
        void BeginUpdate();
        void EndUpdate();
    }

    public class CommentOptions
    {
        public string Author { get; set; }
        public List<string> VisibleAuthors { get; } = new List<string>();
        public RichEditCommentVisibility Visibility { get; set; }
        public Color Color { get; set; }
    }

    public class DocumentCapabilitiesOptions
    {
        public DocumentCapability Undo { get; set; }
        public DocumentCapability HeadersFooters { get; set; }
        public DocumentCapability TrackChanges { get; set; }
        public DocumentCapability Comments { get; set; }
        public DocumentCapability Bookmarks { get; set; }
        public DocumentCapability Hyperlinks { get; set; }
        public DocumentCapability Fields { get; set; }
    }

    public class CalculateDocumentVariableEventArgs : EventArgs
    {
        public CalculateDocumentVariableEventArgs(string variableName, IList<Argument> arguments)
        {
            VariableName = variableName;
            Arguments = arguments;
        }

        public string VariableName { get; }
        public IList<Argument> Arguments { get; }
        public object Value { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CalculateDocumentVariableEventHandler(object sender, CalculateDocumentVariableEventArgs e);

    /// <summary>A document server without a window: it holds one document and the options set on it.</summary>
    public class RichEditDocumentServer : InnerRichEditDocumentServer, IRichEditDocumentServer
    {
        public RichEditDocumentServer()
        {
        }

        public new Document Document => base.Document;
        public CommentOptions CommentOptions { get; } = new CommentOptions();
        /// <summary>
        /// Never raised in this stub; DevExpress raises it when a DOCVARIABLE field is updated, so
        /// the handler can supply the field's value.
        /// </summary>
        public event CalculateDocumentVariableEventHandler CalculateDocumentVariable;

        /// <summary>
        /// Does nothing in this stub; the DevExpress server releases its document model and other
        /// resources when it is disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The part of a document server that the control and the document API share.</summary>
    public class InnerRichEditControl : InnerRichEditDocumentServer
    {
        public InnerRichEditControl(IInnerRichEditControlOwner owner)
        {
            Owner = owner;
        }

        public IInnerRichEditControlOwner Owner { get; }
        public RichEditView ActiveView { get; } = new RichEditView();

        protected virtual MouseCursorCalculator CreateMouseCursorCalculator() => new MouseCursorCalculator(ActiveView);
    }

    public interface IInnerRichEditControlOwner
    {
    }

    /// <summary>A view of the editor. There is no layout here, so it shows no pages.</summary>
    public class RichEditView
    {
        internal CaretPosition CaretPosition { get; } = new CaretPosition();

        /// <summary>
        /// Always null in this stub; DevExpress gives the page and the point on it under the given
        /// screen point when that point falls on a page.
        /// </summary>
        public PageLayoutPosition GetDocumentLayoutPosition(Point physicalPoint) => null;

        /// <summary>The document shows as one page, with no layout on it.</summary>
        public IList<PageLayoutInfo> GetVisiblePageLayoutInfos() => new List<PageLayoutInfo> { new PageLayoutInfo(0, Rectangle.Empty) };
    }

    public class PageLayoutInfo
    {
        public PageLayoutInfo(int pageIndex, Rectangle bounds)
        {
            PageIndex = pageIndex;
            Bounds = bounds;
        }

        public int PageIndex { get; }
        public Rectangle Bounds { get; }
    }

    /// <summary>The caret of a view.</summary>
    public class CaretPosition
    {
        public DocumentLogPosition LogPosition { get; set; }
        public PageViewInfo PageViewInfo { get; set; } = new PageViewInfo();
        /// <summary>
        /// Always an empty rectangle in this stub; DevExpress computes the caret's bounds from the
        /// document layout.
        /// </summary>
        public Rectangle CalculateCaretBounds() => Rectangle.Empty;
    }

    public class PageViewInfo
    {
        public Rectangle ClientBounds { get; set; }
    }

    /// <summary>A page and a point on it, in documents.</summary>
    public class PageLayoutPosition
    {
        public PageLayoutPosition(int pageIndex, Point position)
        {
            PageIndex = pageIndex;
            Position = position;
        }

        public int PageIndex { get; }
        public Point Position { get; }
    }

    public class HitTestManager
    {
        public HitTestManager(DevExpress.XtraRichEdit.API.Layout.DocumentLayout documentLayout)
        {
            DocumentLayout = documentLayout;
        }

        public DevExpress.XtraRichEdit.API.Layout.DocumentLayout DocumentLayout { get; }

        /// <summary>There is no layout here to hit, so nothing is found.</summary>
        public DevExpress.XtraRichEdit.API.Layout.HitTestResult HitTest(DevExpress.XtraRichEdit.API.Layout.LayoutPage page, PointF point, HitTestSearchOption option) => null;
    }
}

namespace DevExpress.XtraRichEdit.Internal
{
    /// <summary>Holds the document model and the document API over it.</summary>
    public class InnerRichEditDocumentServer : DevExpress.XtraPrinting.IBasePrintable
    {
        private float dpiX = 96f;
        private float dpiY = 96f;

        public InnerRichEditDocumentServer()
        {
            DocumentModel = new DocumentModel();
            Document = new NativeDocument(DocumentModel, this);
        }

        public DocumentModel DocumentModel { get; }
        public object Model => DocumentModel;
        public DevExpress.XtraRichEdit.Layout.DocumentLayout ModelDocumentLayout => _modelDocumentLayout ?? (_modelDocumentLayout = new DevExpress.XtraRichEdit.Layout.DocumentLayout(DocumentModel));
        private DevExpress.XtraRichEdit.Layout.DocumentLayout _modelDocumentLayout;
        public RichEditControlOptionsBase Options { get; } = new RichEditControlOptionsBase();
        public DevExpress.XtraRichEdit.API.Layout.DocumentLayout DocumentLayout { get; } = new DevExpress.XtraRichEdit.API.Layout.DocumentLayout();
        public NativeDocument Document { get; }
        public DocumentUnit Unit { get; set; }
        public float DpiX => dpiX;
        public float DpiY => dpiY;
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Clears only the text and the bookmarks in this stub; DevExpress replaces the whole
        /// document with a new empty one, formatting included.
        /// </summary>
        public virtual void CreateNewDocument()
        {
            Document.Text = string.Empty;
            ((NativeBookmarkCollection)Document.Bookmarks).Items.Clear();
        }

        /// <summary>
        /// All three overloads always return true in this stub; DevExpress returns whether the
        /// document was loaded.
        /// </summary>
        public virtual bool LoadDocument(string fileName)
        {
            Document.LoadDocument(fileName);
            return true;
        }

        public virtual bool LoadDocument(string fileName, DocumentFormat documentFormat)
        {
            Document.LoadDocument(fileName, documentFormat);
            return true;
        }

        public virtual bool LoadDocument(System.IO.Stream stream, DocumentFormat documentFormat)
        {
            Document.LoadDocument(stream, documentFormat);
            return true;
        }

        public virtual void SaveDocument(string fileName, DocumentFormat documentFormat) => Document.SaveDocument(fileName, documentFormat);
        public virtual void SaveDocument(System.IO.Stream stream, DocumentFormat documentFormat) => Document.SaveDocument(stream, documentFormat);
        /// <summary>
        /// The encryption settings are ignored in this stub, so the saved document is not
        /// encrypted, unlike DevExpress, which encrypts it with them.
        /// </summary>
        public virtual void SaveDocument(System.IO.Stream stream, DocumentFormat documentFormat, EncryptionSettings encryptionSettings) => Document.SaveDocument(stream, documentFormat);
        public virtual void BeginUpdate() => Document.BeginUpdate();
        public virtual void EndUpdate() => Document.EndUpdate();
    }

    /// <summary>Walks a document model and calls one overridable export method per element.</summary>
    public abstract class DocumentModelExporter
    {
        protected DocumentModelExporter(DocumentModel documentModel)
        {
            DocumentModel = documentModel;
            PieceTable = documentModel.MainPieceTable;
        }

        public DocumentModel DocumentModel { get; }
        public PieceTable PieceTable { get; protected set; }
        protected virtual bool ShouldExportHiddenText => false;
        /// <summary>How deep in fields the run being exported sits; the model here holds no fields, so 0.</summary>
        protected int FieldLevel { get; set; }

        public virtual void Export()
        {
            foreach (var section in DocumentModel.Sections)
                ExportSection(section);
        }

        protected virtual void ExportSection(DevExpress.XtraRichEdit.Model.Section section)
        {
            ExportSectionHeadersFooters(section);
            for (var index = section.FirstParagraphIndex; index <= section.LastParagraphIndex && ((IConvertToInt<ParagraphIndex>)index).ToInt() < PieceTable.Paragraphs.Count;)
                index = ExportParagraph(PieceTable.Paragraphs[index]) + 1;
        }

        /// <summary>
        /// Empty in this stub, so no header or footer is exported unless a subclass does it;
        /// DevExpress's exporter walks the section's headers and footers here.
        /// </summary>
        protected virtual void ExportSectionHeadersFooters(DevExpress.XtraRichEdit.Model.Section section)
        {
        }

        protected virtual ParagraphIndex ExportParagraph(DevExpress.XtraRichEdit.Model.Paragraph paragraph)
        {
            for (var runIndex = paragraph.FirstRunIndex; runIndex <= paragraph.LastRunIndex && ((IConvertToInt<RunIndex>)runIndex).ToInt() < PieceTable.Runs.Count; runIndex++)
            {
                // Only text runs and drawing object runs are passed on in this stub, and other
                // kinds of runs, such as field marks, are skipped; DevExpress's exporter exports
                // those too.
                switch (PieceTable.Runs[runIndex])
                {
                    case TextRun textRun:
                        ExportTextRun(textRun);
                        break;
                    case DrawingObjectRun drawingObjectRun:
                        ExportDrawingObjectRun(drawingObjectRun);
                        break;
                }
            }

            return paragraph.Index;
        }

        /// <summary>
        /// Nothing in this stub's walk calls ExportTable, ExportBookmarkStart or ExportBookmarkEnd;
        /// DevExpress's exporter calls them as it reaches tables and bookmarks.
        /// </summary>
        protected virtual ParagraphIndex ExportTable(TableInfo tableInfo)
        {
            foreach (var row in tableInfo.Table.Rows)
                ExportRow(row, tableInfo);
            return tableInfo.Table.EndParagraphIndex;
        }

        protected virtual void ExportRow(DevExpress.XtraRichEdit.Model.TableRow row, TableInfo tableInfo)
        {
            foreach (var cell in row.Cells)
                ExportCell(cell, tableInfo);
        }

        protected virtual void ExportCell(DevExpress.XtraRichEdit.Model.TableCell cell, TableInfo tableInfo)
        {
        }

        protected virtual void ExportTextRun(TextRun textRun)
        {
        }

        protected virtual void ExportDrawingObjectRun(DrawingObjectRun drawingObjectRun)
        {
        }

        protected virtual void ExportBookmarkStart(DevExpress.XtraRichEdit.Model.Bookmark bookmark)
        {
        }

        protected virtual void ExportBookmarkEnd(DevExpress.XtraRichEdit.Model.Bookmark bookmark)
        {
        }
    }

    public class RichEditControlOptionsBase
    {
        public CommentOptions Comments { get; } = new CommentOptions();
        public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new DocumentCapabilitiesOptions();

        public AnnotationOptions Annotations { get; } = new AnnotationOptions();
        public ExportOptions Export { get; } = new ExportOptions();
    }

    public class ExportOptions
    {
        public HtmlExportOptions Html { get; } = new HtmlExportOptions();
    }

    public class HtmlExportOptions
    {
        public bool EmbedImages { get; set; }
        public System.Text.Encoding Encoding { get; set; } = System.Text.Encoding.UTF8;
    }

    /// <summary>Facts about one table of the model.</summary>
    public class TableInfo
    {
        public TableInfo(DevExpress.XtraRichEdit.Model.Table table)
        {
            Table = table;
        }

        public DevExpress.XtraRichEdit.Model.Table Table { get; }

        /// <summary>The span and borders a cell has once vertical merging is counted.</summary>
        public MergedCellProperties GetMergedCellProperties(DevExpress.XtraRichEdit.Model.TableCell cell)
        {
            var rowSpan = 1;
            var rows = Table.Rows;
            var rowIndex = rows.IndexOf(cell.Row);
            if (cell.VerticalMerging == MergingState.Restart)
                for (var i = rowIndex + 1; i < rows.Count; i++)
                {
                    var below = rows[i].Cells.Find(c => c.GridColumnIndex == cell.GridColumnIndex);
                    if (below == null || below.VerticalMerging != MergingState.Continue)
                        break;
                    rowSpan++;
                }

            return new MergedCellProperties(rowSpan, cell.GetActualBottomCellBorder());
        }
    }

    public class MergedCellProperties
    {
        public MergedCellProperties(int rowSpan, BorderBase actualBottomBorder)
        {
            RowSpan = rowSpan;
            ActualBottomBorder = actualBottomBorder;
        }

        public int RowSpan { get; }
        public BorderBase ActualBottomBorder { get; }
    }
}

namespace DevExpress.XtraRichEdit.Services
{
    public interface IRichEditCommandFactoryService
    {
        RichEditCommand CreateCommand(RichEditCommandId id);
    }
}

namespace DevExpress.XtraRichEdit.Mouse
{
    /// <summary>Chooses the mouse cursor for a point of the view.</summary>
    public class MouseCursorCalculator
    {
        public MouseCursorCalculator(RichEditView view)
        {
            View = view;
        }

        public RichEditView View { get; }

        /// <summary>
        /// Always the default cursor in this stub, whatever the hit test or the point; DevExpress
        /// chooses by what is under the mouse, such as an I-beam over text.
        /// </summary>
        public virtual IPortableCursor Calculate(RichEditHitTestResultCore hitTestResult, Point physicalPoint) => DevExpress.XtraRichEdit.Utils.RichEditCursors.Default;
    }
}

namespace DevExpress.XtraRichEdit.Utils
{
    public sealed class RichEditCursors
    {
        private sealed class PortableCursor : IPortableCursor
        {
            public PortableCursor(string name)
            {
                Name = name;
            }

            public string Name { get; }
            public override string ToString() => Name;
        }

        public static IPortableCursor Default { get; } = new PortableCursor(nameof(Default));
        public static IPortableCursor Arrow { get; } = new PortableCursor(nameof(Arrow));
        public static IPortableCursor SizeAll { get; } = new PortableCursor(nameof(SizeAll));
        public static IPortableCursor Hand { get; } = new PortableCursor(nameof(Hand));
    }
}

namespace DevExpress.XtraRichEdit.Layout
{
    public class RichEditHitTestResultCore
    {
    }
}

namespace DevExpress.XtraRichEdit.SpellChecker
{
    public class RichEditSpellCheckController
    {
    }
}

namespace DevExpress.XtraSpellChecker.Native
{
    /// <summary>Remembers which controller type checks which text control type.</summary>
    public class SpellCheckTextControllersManager
    {
        private readonly Dictionary<Type, Type> _controllers = new Dictionary<Type, Type>();

        public static SpellCheckTextControllersManager Default { get; } = new SpellCheckTextControllersManager();

        public void RegisterClass(Type controlType, Type controllerType) => _controllers[controlType] = controllerType;
    }
}
