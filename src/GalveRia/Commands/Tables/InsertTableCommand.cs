/*
 * Inserts a table through the editor's own InsertTable command, then restyles the new table and
 * corrects its spacing, all inside one document update. It decides whether a table was inserted by
 * comparing the caret offset before and after the built-in command.
 */
using EnsureThat;
using GalveRia.Commands.Contracts;
using Common.Commands;
using Services.Contracts.CurrentDocument;
using Services.Presentation.Contracts;
using static EnsureThat.Ensure;

namespace GalveRia.Commands.Tables
{
    internal sealed class InsertTableCommand : AsyncRelayCommand, IInsertTableCommand
    {
        #region Fields

        private readonly INewCurrentDocumentEditorService _newCurrentDocumentEditorService;
        private readonly ISpacingCorrectionService _spacingCorrectionService;

        #endregion

        #region Constructors

        public InsertTableCommand(
            INewCurrentDocumentEditorService newCurrentDocumentEditorService,
            ISpacingCorrectionService spacingCorrectionService)
        {
            Ensure.That(newCurrentDocumentEditorService, nameof(newCurrentDocumentEditorService)).IsNotNull();
            Ensure.That(spacingCorrectionService, nameof(spacingCorrectionService)).IsNotNull();

            _newCurrentDocumentEditorService = newCurrentDocumentEditorService;
            _spacingCorrectionService = spacingCorrectionService;

            InitializeDelegates(DoInsertTableCommand, CanInsertTableCommand);
        }
        #endregion

        #region Methods

        private void DoInsertTableCommand()
        {
            var currentDocumentEditor = _newCurrentDocumentEditorService.CurrentDocumentEditor;
            // The update is opened on the caret's document so that insertion, styling and spacing
            // fixes land in one update, which is closed in reverse order at the end.
            var subDocument = currentDocumentEditor.Document.CaretPosition.BeginUpdateDocument();
            subDocument.BeginUpdate();
            var countPositionBeforeInsert = currentDocumentEditor.Document.CaretPosition.ToInt();

            currentDocumentEditor.CommandProvider.InsertTable.Execute(null);
            // An unchanged caret offset is taken to mean nothing was inserted, and the styling
            // step is skipped.
            if (countPositionBeforeInsert != currentDocumentEditor.Document.CaretPosition.ToInt())
            {
                // Looks up the cell one position before the new caret; a caret moved from 120 to
                // 180 is checked at 179, and if no cell is there, no restyling happens.
                var caretPosition = subDocument.CreatePosition(currentDocumentEditor.Document.CaretPosition.ToInt() - 1);
                var table = subDocument.Tables.GetTableCell(caretPosition)?.Table;
                if (table != null)
                {
                    // The style named "Table" is applied only if the document defines it; the
                    // spacing fix runs either way.
                    var tableStyle = currentDocumentEditor.Document.TableStyles["Table"];
                    if (tableStyle != null)
                    {
                        table.Style = tableStyle;
                    }
                    _spacingCorrectionService.FixSpacingsInsideTables(currentDocumentEditor.Document, subDocument, table);
                }
            }
            subDocument.EndUpdate();
            currentDocumentEditor.Document.CaretPosition.EndUpdateDocument(subDocument);
        }

        private bool CanInsertTableCommand()
        {
            return _newCurrentDocumentEditorService.CurrentDocumentEditor.CommandProvider.InsertTable.CanExecute(null);
        }


        #endregion
    }
}
