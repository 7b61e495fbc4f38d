/*
 * Colours table cells when the paragraph background colour command runs inside a table, then lets
 * the Telerik base command do its own work. The application view model, resolved once in the
 * constructor, supplies the current document's caret and selection, and the table selection
 * service supplies the cells under the selection. An empty selection colours only the caret's
 * cell, while a real selection colours each selected cell that lies wholly within the selection's
 * span. ApplyCellBackground sets the colour on both the cell and its paragraphs.
 */
using System.Linq;
using EnsureThat;
using log4net;
using Unity;
using Services.Presentation.Contracts.DocumentTables;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.RichTextBoxCommands;

namespace GalveRia.Commands
{
    public class RatChangeParagraphBackgroundColorCommand : ChangeParagraphBackgroundColorCommand
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RatChangeParagraphBackgroundColorCommand));
        private readonly IUnityContainer _container;
        private ApplicationMenuViewModel _avm;
        private readonly IDocumentTableSelectionService _tableSelectionService;

        public RatChangeParagraphBackgroundColorCommand(IUnityContainer container, RadRichTextBox editor, IDocumentTableSelectionService tableSelectionService)
            : base(editor)
        {
            Ensure.That(container, "container").IsNotNull();
            Ensure.That(editor, "editor").IsNotNull();
            Ensure.That(tableSelectionService, "tableSelectionService").IsNotNull();
            _container = container;
            _tableSelectionService = tableSelectionService;
            // Resolved once here, so the command keeps the instance the container returned at
            // construction; CurrentDocument is still read fresh on every execution.
            _avm = _container.Resolve <ApplicationMenuViewModel>();
        }

        protected override void ExecuteOverride(object parameter)
        {
            _log.Info("Change paragraph background colour.");
            // With no current document nothing happens at all, not even the base command.
            if (_avm.CurrentDocument != null)
            {
                if (_avm.CurrentDocument.CurrentSegment.Content.CaretPosition.IsPositionInsideTable)
                {
                    // The parameter must be a boxed Color; this unboxing is reached only when the
                    // caret is inside a table.
                    var color = (System.Windows.Media.Color)parameter;
                    if (_avm.CurrentDocument.CurrentSegment.Content.Selection.IsEmpty)
                    {
                        var tableCell = _avm.CurrentDocument.CurrentSegment.Content.CaretPosition.GetCurrentTableCellBox().AssociatedTableCell;
                        ApplyCellBackground(tableCell, color);
                    }
                    else
                    {
                        // The span runs from the start of the first range to the end of the last,
                        // so a multi-range selection is treated as one block, including any gap
                        // between its ranges.
                        var startPosition = _avm.CurrentDocument.CurrentSegment.Content.Selection.Ranges.First.StartPosition;
                        var endPosition = _avm.CurrentDocument.CurrentSegment.Content.Selection.Ranges.Last.EndPosition;

                        var selectedTableCells = _tableSelectionService.GetSelectedTableCells(AssociatedRichTextBox.ActiveDocumentEditor.Document.Selection).ToList();

                        foreach (var cell in selectedTableCells)
                        {
                            var tablePosition = new Telerik.Windows.Documents.DocumentPosition(_avm.CurrentDocument.CurrentSegment.Content.CaretPosition, true);

                            var inlines = cell.EnumerateChildrenOfType<Telerik.Windows.Documents.Model.Inline>();
                            // Assumes the first inline of a cell has a layout box;
                            // a cell with no inline has no position to compare and is coloured as selected.
                            var firstInline = inlines.FirstOrDefault();
                            if (firstInline == null)
                            {
                                ApplyCellBackground(cell, color);
                                continue;
                            }
                            tablePosition.MoveToInline(firstInline.FirstLayoutBox as Telerik.Windows.Documents.Layout.InlineLayoutBox, 0);
                            tablePosition.MoveToFirstPositionInTableCell();
                            var tablePositionEnd = new Telerik.Windows.Documents.DocumentPosition(tablePosition, true);
                            tablePositionEnd.MoveToLastPositionInTableCell();

                            // If Target is our selected anchor values, change BackColor
                            if (tablePosition >= startPosition && tablePosition <= endPosition && tablePositionEnd >= startPosition && tablePositionEnd <= endPosition)
                            {
                                ApplyCellBackground(cell, color);
                            }
                        }
                    }
                }

                // Runs whether or not any table cell was coloured, so the base command's own
                // handling always follows the cell colouring.
                base.ExecuteOverride(parameter);
            }
        }

        private void ApplyCellBackground(Telerik.Windows.Documents.Model.TableCell cell, System.Windows.Media.Color color)
        {
            cell.Background = color;
            // Each child's first layout box is mapped back to its document element; children that
            // are not paragraphs fail the cast and are skipped, leaving only the cell background
            // set for them.
            foreach (var paragraph in cell.Children)
            {
                var cellParagraph = paragraph.FirstLayoutBox.AssociatedDocumentElement as Telerik.Windows.Documents.Model.Paragraph;
                if (cellParagraph != null)
                {
                    cellParagraph.Background = color;
                }
            }
        }
    }
}
