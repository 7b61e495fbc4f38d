/*
 * Builds RichEditDocumentServer instances that use point units, and copies one rich-text document
 * into another. The one-argument CloneDocument creates a fresh server, wraps the copy in
 * BeginUpdate/EndUpdate with undo switched off, and returns that server's document. The
 * two-argument overload copies in a fixed order: first styles, page background, comment options
 * and the odd/even flag, then the whole content with source formatting, then it deletes the
 * destination's leading paragraph. Last, it re-applies paragraph spacing inside tables, pairing
 * tables in document order.
 */
using System.Linq;
using DevExpress.Office;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using EnsureThat;
using Common.DevExpressExtensions;
using Common.Extensions;
using Data.Interfaces;

namespace Data
{
    internal sealed class DocumentFactory : IDocumentFactory
    {
        #region Private Fields

        /// <summary>
        /// Shared by all instances; here it only supplies the values for DpiX and DpiY.
        /// </summary>
        private static readonly RichEditDocumentServer DefaultDocumentServer = new RichEditDocumentServer();

        #endregion // Private Fields

        #region Public Properties

        /// <summary>
        /// Read once per factory instance when the instance is constructed.
        /// </summary>
        public float DpiX { get; } = DefaultDocumentServer.DpiX;

        public float DpiY { get; } = DefaultDocumentServer.DpiY;

        #endregion // Public Properties

        #region IDocumentFactory Implementation

        public Document CreateDocument()
        {
            // A new server is created on each call, and the factory keeps no reference to it.
            return CreateDocumentServer().Document;
        }

        public RichEditDocumentServer CreateDocumentServer()
        {
            return new RichEditDocumentServer
            {
                Unit = DocumentUnit.Point
            };
        }

        public Document CloneDocument(Document document)
        {
            var destinationDocumentServer = CreateDocumentServer();
            destinationDocumentServer.BeginUpdate();
            // Undo is turned off so the copy's edits are not recorded as undoable steps, then
            // turned back on before EndUpdate so later edits are.
            destinationDocumentServer.Options.DocumentCapabilities.Undo = DocumentCapability.Disabled;
            var destinationDocument = destinationDocumentServer.Document;

            CloneDocument(document, destinationDocument);

            destinationDocumentServer.Options.DocumentCapabilities.Undo = DocumentCapability.Enabled;
            destinationDocumentServer.EndUpdate();

            return destinationDocument;
        }

        public void CloneDocument(Document sourceDocument, Document destDocument)
        {
            //Create new Styles first
            var ss = new StyleSheet(sourceDocument);
            // Styles are synchronized before the content is appended, so the styles are already
            // present in the destination when that content arrives.
            ss.Synchronize(destDocument, false);

            destDocument.SetPageBackground(sourceDocument.PageBackColor, sourceDocument.ShowPageBackground);

            CopyCommentOptions(sourceDocument, destDocument);

            destDocument.DifferentOddAndEvenPages = sourceDocument.DifferentOddAndEvenPages;

            //append entire content, including sectionProperties
            destDocument.AppendDocumentContent(sourceDocument.Range, InsertOptions.KeepSourceFormatting);

            //Delete first empty paragraph
            destDocument.Delete(destDocument.Paragraphs.First().Range);

            // Runs after the append, because the destination tables it adjusts exist only once the
            // content has been copied.
            FixSpacingsInsideTables(sourceDocument, destDocument);
        }

        private static void FixSpacingsInsideTables(Document sourceDocument, Document destinationDocument)
        {
            // Copies the before/after and line spacings of paragraphs inside tables from the source document.

            var props = destinationDocument.BeginUpdateParagraphs(destinationDocument.Range);

            // Both lists are sorted by the start of each table's first cell, so the nth table in
            // one list matches the nth table in the other.
            var sourceTables = GetOrderedTables(sourceDocument);
            var destinationTables = GetOrderedTables(destinationDocument);

            // Zip stops at the shorter sequence: with three source tables and two destination
            // tables, only the first two pairs are adjusted, and paragraphs within a pair are
            // handled the same way.
            foreach (var (sourceTable, destinationTable) in sourceTables.Zip(destinationTables, (sTable, dTable) => (sTable, dTable)))
            {
                var sourceParagraphs = sourceDocument.Paragraphs.Get(sourceTable.Range);
                var destinationParagraphs = destinationDocument.Paragraphs.Get(destinationTable.Range);

                foreach (var (sourceParagraph, destinationParagraph) in sourceParagraphs.Zip(
                    destinationParagraphs, (sParagraph, dParagraph) => (sParagraph, dParagraph)))
                {
                    // Only these four spacing values are copied; every other paragraph property
                    // keeps what the append produced.
                    destinationParagraph.SpacingBefore = sourceParagraph.SpacingBefore;
                    destinationParagraph.SpacingAfter = sourceParagraph.SpacingAfter;
                    destinationParagraph.LineSpacingType = sourceParagraph.LineSpacingType;
                    destinationParagraph.LineSpacingMultiplier = sourceParagraph.LineSpacingMultiplier;
                }
            }

            destinationDocument.EndUpdateParagraphs(props);
        }

        private static System.Collections.Generic.IEnumerable<Table> GetOrderedTables(Document document)
        {
            return document.Tables.OrderBy(t => t.FirstRow.FirstCell.Range.Start);
        }

        private static void CopyCommentOptions(Document sourceDocument, Document destinationDocument)
        {
            var sCommentsOptions = GetCommentOptions(sourceDocument);
            var tCommentsOptions = GetCommentOptions(destinationDocument);

            tCommentsOptions.Visibility = sCommentsOptions.Visibility;
            // Visibility is overwritten, but the source's visible authors are added to the
            // destination's existing list rather than replacing it.
            tCommentsOptions.VisibleAuthors.AddRange(sCommentsOptions.VisibleAuthors);
        }

        private static CommentOptions GetCommentOptions(Document document)
        {
            return document.GetDocumentModel().AnnotationOptions.Comments;
        }

        #endregion // IDocumentFactory Implementation
    }
}
