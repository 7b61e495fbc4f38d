// Stands in for DevExpress RichEdit's implementation of the document API
// (DevExpress.XtraRichEdit.API.Native.Implementation): the document, ranges and positions handed out
// by a document server, each tied to the model object it stands for.
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Model;

namespace DevExpress.XtraRichEdit.API.Native.Implementation
{
    public class NativeSubDocument
    {
        public NativeSubDocument(PieceTable pieceTable, NativeDocument mainDocument)
        {
            PieceTable = pieceTable;
            MainDocument = mainDocument ?? this as NativeDocument;
        }

        public PieceTable PieceTable { get; }
        public DocumentModel DocumentModel => PieceTable.DocumentModel;
        internal NativeDocument MainDocument { get; }
        public int UpdateLevel { get; private set; }

        public void BeginUpdate() => UpdateLevel++;
        public void EndUpdate() => UpdateLevel = Math.Max(0, UpdateLevel - 1);
    }

    public class NativeDocument : NativeSubDocument
    {
        public NativeDocument(DocumentModel documentModel, InnerRichEditDocumentServer documentServer) : base(documentModel.MainPieceTable, null)
        {
            DocumentServer = documentServer;
        }

        internal InnerRichEditDocumentServer DocumentServer { get; }

        public NativeSubDocument GetNativeSubDocument(PieceTable pieceTable) => ReferenceEquals(pieceTable, PieceTable) ? this : new NativeSubDocument(pieceTable, this);

        public NativeSubDocument GetNativeSubDocument(PieceTable pieceTable, bool createIfNotExists) => GetNativeSubDocument(pieceTable);

        public void ReleaseNativeSubDocument(NativeSubDocument document)
        {
        }
    }

    public class NativeDocumentPosition
    {
        public NativeDocumentPosition(NativeSubDocument document, DocumentLogPosition logPosition)
        {
            Document = document;
            LogPosition = logPosition;
        }

        public NativeSubDocument Document { get; }
        public PieceTable PieceTable => Document.PieceTable;
        public DocumentLogPosition LogPosition { get; }
    }

    public class NativeDocumentRange
    {
        public NativeDocumentRange(NativeSubDocument document, DocumentLogPosition start, DocumentLogPosition end)
        {
            Document = document;
            NormalizedStart = start <= end ? start : end;
            NormalizedEnd = start <= end ? end : start;
        }

        public NativeSubDocument Document { get; }
        public PieceTable PieceTable => Document.PieceTable;
        public DocumentLogPosition NormalizedStart { get; }
        public DocumentLogPosition NormalizedEnd { get; }
    }

    public class NativeSection
    {
        public NativeSection(NativeDocument document, Model.Section innerSection)
        {
            Document = document;
            InnerSection = innerSection;
        }

        public NativeDocument Document { get; }
        public Model.Section InnerSection { get; }
    }

    public class NativeParagraph
    {
        public NativeParagraph(NativeSubDocument document, Model.Paragraph innerParagraph)
        {
            Document = document;
            InnerParagraph = innerParagraph;
        }

        public NativeSubDocument Document { get; }
        public Model.Paragraph InnerParagraph { get; }
    }

    public class NativeTable
    {
        public NativeTable(NativeSubDocument document, Model.Table modelTable)
        {
            Document = document;
            ModelTable = modelTable;
        }

        public NativeSubDocument Document { get; }
        public Model.Table ModelTable { get; }
    }

    public class NativeTableCell
    {
        public NativeTableCell(NativeSubDocument document, Model.TableCell modelCell)
        {
            Document = document;
            ModelCell = modelCell;
        }

        public NativeSubDocument Document { get; }
        public Model.TableCell ModelCell { get; }
    }

    public class NativeDefaultCharacterProperties
    {
    }

    public class NativeDefaultParagraphProperties
    {
    }
}
