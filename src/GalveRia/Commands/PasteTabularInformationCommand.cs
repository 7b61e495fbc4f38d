/*
 * Pastes RTF from the clipboard into a table in the current document, and can only run while the
 * clipboard holds RTF and the selection lies inside a single table. The clipboard content is first
 * loaded into a temporary document, and its table count and the selection shape choose one of
 * three paths. More than one table inserts the whole content as is. One table at a collapsed caret
 * overwrites cells from the caret cell onward and grows the table as needed. Any other case fills
 * the selected cells, repeating the source if needed. All edits run inside paired update calls and
 * end with a tag-synchronization event.
 */
using GalveRia.Commands.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.XtraRichEdit.API.Native;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Data.Interfaces;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;

using ILoggerFacade = Prism.Logging.ILoggerFacade;

namespace GalveRia.Commands
{
    /// <summary>
    /// The 'Paste Tabular Information' command.
    /// </summary>
    internal sealed class PasteTabularInformationCommand : Common.Commands.AsyncRelayCommand, IPasteTabularInformationCommand
    {
        /********************************************************************
                Private Fields etc
        ********************************************************************/

        private readonly IDocumentFactory _documentFactory;
        private readonly INewCurrentDocumentEditorService _currentDocumentEditorService;
        private readonly ILoggerFacade _logger;

        /********************************************************************
                Constructors, Finalizers, Properties
        ********************************************************************/
        public PasteTabularInformationCommand(
            IDocumentFactory documentFactory,
            INewCurrentDocumentEditorService currentDocumentEditorService, 
            ILoggerFacade logger)
        {
            _documentFactory = documentFactory;
            _currentDocumentEditorService = currentDocumentEditorService;
            _logger = logger;
            // Wires the paste action and its enabling check into the async relay command.
            this.InitializeDelegates(DoPasteTabularInformation, CanPasteTabularInformation);
        }

        private void DoPasteTabularInformation()
        {
            _logger.Info("Paste tabular information");
            var documentEditor = _currentDocumentEditorService.CurrentDocumentEditor;
            var destinationDocument = documentEditor.Document;
            var tempDocument = _documentFactory.CreateDocumentServer().Document;
            // The start of the first ordered selection range is the anchor point for every paste
            // path.
            var selectionInDestinationDocument = destinationDocument.GetOrderedSelectionRanges().First().NormalizedStart;
            // The clipboard RTF is parsed into a separate document so its tables and text can be
            // read before anything in the destination changes.
            tempDocument.InsertRtfText(tempDocument.Range.Start, System.Windows.Clipboard.GetText(TextDataFormat.Rtf), InsertOptions.KeepSourceFormatting);
            destinationDocument.BeginUpdate();
            // Returns the sub-document that contains the selection start; this call is closed by
            // EndUpdateDocument below, so both update pairs must stay balanced on every path.
            var destinationSubDocument = selectionInDestinationDocument.BeginUpdateDocument() ;
            if (tempDocument.Tables.Count > 1)
            {
                // Just append whole document of data if there is more than one table
                // No sensible interpretation of what is being pasted.
                destinationSubDocument.InsertDocumentContent(selectionInDestinationDocument, tempDocument.Range,
                    InsertOptions.KeepSourceFormatting);
            }
            else if (documentEditor.Document.Selections.Count == 1 &&
                     documentEditor.Document.Selection.Length == 0 &&
                     tempDocument.Tables.Count == 1)
            {
                // Reached only for a single collapsed caret and exactly one source table.
                PasteTableDataIntoEmptySelection(tempDocument, destinationSubDocument,
                    selectionInDestinationDocument.ToInt());
            }
            else
            {
                // The enabling check requires the selection to sit inside a single table, so the
                // cell at the selection start is expected to exist. A cell whose start lies in
                // more than one selection is listed once per selection.
                var destinationTable = destinationSubDocument.TryGetTableCell(selectionInDestinationDocument.ToInt()).Table;
                var selectedCellRanges = documentEditor.Document.Selections
                    .SelectMany(s => destinationTable.Rows
                            .SelectMany(r => r.Cells)
                            .Where(c => s.Contains(c.Range.Start)));
                PasteDataIntoSelectedCells(tempDocument, destinationSubDocument, selectedCellRanges);
            }

            // Raised on every path once all cell edits are done and before the updates are closed.
            DomainEvents.Raise(new CommandThatRequiresTagsSynchronizationExecutedEvent());

            documentEditor.Document.CaretPosition.EndUpdateDocument(destinationSubDocument);
            documentEditor.Document.EndUpdate();
        }

        /// <summary>
        /// Copies the source table with the caret cell as its top-left corner. For example, a 3×2
        /// source pasted at row 2, column 1 of a 4-row table fills rows 2–4 and columns 1–2. Row 4
        /// is appended because row indices stop at 3.
        /// </summary>
        private static void PasteTableDataIntoEmptySelection(SubDocument sourceDocument, SubDocument destinationSubDocument,
                    int selectionStartPosition)
        {
            var destinationFirstCellOption = destinationSubDocument.TryGetTableCell(selectionStartPosition);
            var sourceTable = sourceDocument.Tables[0];
            var destinationTable = destinationFirstCellOption.Table;
            var firstDestinationRow = destinationFirstCellOption.Row.Index;
            var firstDestinationColumn = destinationFirstCellOption.Index;
            foreach (var sourceRow in sourceTable.Rows)
            {
                // Rows are handled in order, so each append adds exactly the next missing row
                // index.
                var destinationRow = destinationTable.Rows.Count <= sourceRow.Index + firstDestinationRow
                                    ? destinationTable.Rows.Append()
                                    : destinationTable.Rows[sourceRow.Index + firstDestinationRow];
                PasteRowData(sourceDocument, destinationSubDocument, sourceRow, destinationRow, firstDestinationColumn);
            }
        }

        private static void PasteRowData(SubDocument sourceDocument, SubDocument destinationSubDocument,
                    TableRow sourceRow, TableRow destinationRow, int firstDestinationColumn)
        {
            foreach (var sourceCell in sourceRow.Cells)
            {
                // Same growth rule as for rows: a missing column position gets one appended cell.
                var destinationCell = destinationRow.Cells.Count <= sourceCell.Index + firstDestinationColumn
                    ? destinationRow.Cells.Append()
                    : destinationRow[sourceCell.Index + firstDestinationColumn];
                PasteCellData(sourceDocument, destinationSubDocument, sourceCell, destinationCell);
            }
        }

        /// <summary>
        /// Only plain text moves across; the cell's old content is deleted first, so the pasted
        /// text replaces it instead of being added to it.
        /// </summary>
        private static void PasteCellData(SubDocument sourceDocument, SubDocument destinationSubDocument,
                    TableCell sourceCell, TableCell destinationCell)
        {
            destinationSubDocument.Delete(destinationCell.ContentRange);
            destinationSubDocument.InsertText(destinationCell.ContentRange.Start, sourceDocument.GetText(sourceCell.ContentRange));
        }

        /// <summary>
        /// A source with no table is treated as a single value; otherwise the first source table is
        /// tiled over the selection.
        /// </summary>
        private static void PasteDataIntoSelectedCells(SubDocument sourceDocument, SubDocument destinationSubDocument,
                    IEnumerable<TableCell> selectedDestinationCells)
        {
            if (sourceDocument.Tables.Count == 0)
            {
                PasteNonTableDataIntoSelectedCells(sourceDocument, destinationSubDocument, selectedDestinationCells);
            }
            else
            {
                PasteTableDataIntoSelectedCells(sourceDocument, destinationSubDocument, selectedDestinationCells);
            }
        }

        private static void PasteNonTableDataIntoSelectedCells(SubDocument sourceDocument, SubDocument destinationSubDocument,
                    IEnumerable<TableCell> selectedDestinationCells)
        {
            // The last character of the source range is excluded, and the same text goes into
            // every selected cell.
            var text = sourceDocument.GetText(sourceDocument.CreateRange(sourceDocument.Range.Start, sourceDocument.Range.Length-1));
            foreach (var destinationCell in selectedDestinationCells)
            {
                destinationSubDocument.Delete(destinationCell.ContentRange);
                destinationSubDocument.InsertText(destinationCell.ContentRange.Start, text);
            }
        }

        /// <summary>
        /// Tiles the source table over the selected cells. The row index advances (wrapping) only
        /// when a group's row directly follows the previous group's row; after a gap it restarts at
        /// source row 0. Columns go by position within the group, wrapping too. For source rows "A
        /// B" and "C D" and selected rows 3, 4, 5 of three cells each, the results are "A B A", "C
        /// D C" and "A B A". A next selected row of 7 starts again with "A B A".
        /// </summary>
        private static void PasteTableDataIntoSelectedCells(SubDocument sourceDocument, SubDocument destinationSubDocument,
                    IEnumerable<TableCell> selectedDestinationCells)
        {
            var sourceTable = sourceDocument.Tables[0];

            // Destination table may contain rows that are not contiguous must group these
            var groupedByRow = selectedDestinationCells.GroupBy(c => c.Row.Index, c => c);

            // -1 means no row has been processed yet, so the first group always starts at source
            // row 0.
            int groupIndex = -1;
            // Use a circular pattern to paste the source into the selection
            int sourceRowIndex = 0;
            foreach (var destinationCells in groupedByRow)
            {
                var key = destinationCells.Key;
                sourceRowIndex = groupIndex >= 0 && groupIndex == key - 1
                    ? (sourceRowIndex + 1) % sourceTable.Rows.Count
                    : 0;

                var destinationCellsList = destinationCells.ToList();
                for (var i = 0; i < destinationCellsList.Count; i++)
                {
                    var sourceRow = sourceTable.Rows[sourceRowIndex];
                    var sourceCell = sourceRow[i % sourceRow.Cells.Count];
                    PasteCellData(sourceDocument, destinationSubDocument, sourceCell, destinationCellsList[i]);
                }

                groupIndex = key;
            }
        }

        /// <summary>
        /// Enables the command only when the clipboard has RTF and the caret or selection is within
        /// one table; the paste paths rely on both.
        /// </summary>
        private bool CanPasteTabularInformation()
        {
            return System.Windows.Clipboard.ContainsText(TextDataFormat.Rtf) && _currentDocumentEditorService.CurrentDocumentEditor.IsSelectionInsideSingleTable();
        }

    }
}
