/*
 * Backs the table editor's context menu with commands that act on the data cell collection of the
 * grid editor passed in. Three commands widen the selection to matching columns, rows or the whole
 * table, and one copies selected values to the clipboard. The custom validation rule command is
 * taken from the injected service. Copying builds tab-separated text over the bounding rectangle
 * of the selection and reports clipboard failures through the logger and message service instead
 * of throwing.
 */
using Controls.TableEditor.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EnsureThat;
using GalaSoft.MvvmLight.Command;
using Prism.Logging;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Controls.TableEditor.ViewModels.DataCells;
using Services.Application.Contracts.MessageService;

namespace Controls.TableEditor.ViewModels
{
    internal sealed class ContextMenuViewModel : ViewModel
    {
        private readonly TableGridEditorViewModel _tableGridEditor;
        private readonly IAddCustomValidationRule _addCustomValidationRule;
        private readonly IMessageService _messageService;
        private readonly ILoggerFacade _logger;

        public ContextMenuViewModel(TableGridEditorViewModel tableGridEditor,
                                   IAddCustomValidationRule addCustomValidationRule,
                                   IMessageService messageService,
                                   ILoggerFacade logger)
        {
            Ensure.That(tableGridEditor, nameof(tableGridEditor)).IsNotNull();
            Ensure.That(addCustomValidationRule, nameof(addCustomValidationRule)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _tableGridEditor = tableGridEditor;
            _addCustomValidationRule = addCustomValidationRule;
            _messageService = messageService;
            _logger = logger;

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            SelectColumnsCommand = new RelayCommand(DoSelectColumns);
            SelectRowsCommand = new RelayCommand(DoSelectRows);
            SelectTableCommand = new RelayCommand(DoSelectTable);
            // CopyValueCommand is enabled only while at least one cell is selected, which also
            // keeps the Min and Max calls in the copy method from running on an empty selection.
            CopyValueCommand = new RelayCommand(DoCopyValue, CanCopyValue);
        }

        public ICommand SelectColumnsCommand { get; private set; }
        public ICommand SelectRowsCommand { get; private set; }
        public ICommand SelectTableCommand { get; private set; }
        public ICommand CopyValueCommand { get; private set; }
        /// <summary>
        /// Pass-through, so the menu binds directly to the command owned by the validation rule
        /// service.
        /// </summary>
        public ICommand AddCustomValidationRuleCommand => _addCustomValidationRule.AddCustomValidationRuleCommand;

        private void DoSelectColumns()
        {
            SelectColumnsWithSelectedCells();
        }

        private void DoSelectRows()
        {
            SelectRowsWithSelectedCells();
        }

        private void DoSelectTable()
        {
            SelectWholeTable();
        }

        private void DoCopyValue()
        {
            CopySelectedCellValuesToClipboard();
        }

        private bool CanCopyValue()
        {
            return _tableGridEditor.DataCellCollection.SelectedCells.Any();
        }

        private void SelectColumnsWithSelectedCells()
        {
            _tableGridEditor.DataCellCollection.SelectCellsInColumnsWhichHaveSelectedCells();
        }

        private void SelectRowsWithSelectedCells()
        {
            _tableGridEditor.DataCellCollection.SelectCellsInRowsWhichHaveSelectedCells();
        }

        private void SelectWholeTable()
        {
            _tableGridEditor.DataCellCollection.SelectAllCells();
        }

        private void CopySelectedCellValuesToClipboard()
        {
            var rowsWithValues = new System.Collections.Generic.List<string>();
            // Distinct parent rows give the vertical extent of the selection, and the column
            // extent is read straight from the selected cells.
            var rows = _tableGridEditor.DataCellCollection.SelectedCells.Select(dc => dc.Parent).Distinct().ToList();
            int minRow = rows.Min(dcr => dcr.Row);
            int maxRow = rows.Max(dcr => dcr.Row);
            int minColumn = _tableGridEditor.DataCellCollection.SelectedCells.Min(dc => dc.Column);
            int maxColumn = _tableGridEditor.DataCellCollection.SelectedCells.Max(dc => dc.Column);

            // Every row and column between the extremes is walked, not just the selected cells, so
            // the text forms a rectangle. For example, with selected cells at row 1, column 2 and
            // at row 3, column 4, rows 1 to 3 each yield three fields for columns 2 to 4.
            for (int i = minRow; i <= maxRow; i++)
            {
                // Row numbers are used directly as indices into DataCellRows.
                var row = _tableGridEditor.DataCellCollection.DataCellRows[i];
                // Unselected cells inside the rectangle become empty fields, so in the example row
                // 2 yields just two tabs. OfType skips any cell in the row that is not a
                // DataCellViewModel.
                rowsWithValues.Add(string.Join("\t", row.Cells.OfType<DataCellViewModel>()
                                        .Where(dc => dc.Column >= minColumn && dc.Column <= maxColumn)
                                        .Select(dc => dc.IsSelected ? dc.Value : string.Empty)));
            }
            
            TrySetClipboardText(string.Join(Environment.NewLine, rowsWithValues));
        }

        private void TrySetClipboardText(string text)
        {
            try
            {
                // Clipboard access can throw, for example when another process holds the clipboard
                // open.
                Clipboard.SetDataObject(text);
            }
            catch (Exception ex)
            {
                // The failure is logged with full detail and then shown to the user. It is not
                // rethrown, so the command ends normally.
                _logger.Error($"An exception during setting the text to the clipboard : {ex}");
                _messageService.ShowError(Properties.Resources.CantAccessClipboardMessage);
            }
        }
    }
}
