#define APPLICATION

#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using Kent.Boogaart.HelperTrinity.Extensions;
using log4net;
using Unity;
using Unity.Injection;
using GalveRia.DataTagsPanel;
using Services.Application.Contracts.MessageService;
using TaxonomyData;

#endregion

namespace GalveRia
{
    public class TableEditorViewModel : ViewModel, ITableEditor
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(TableEditorViewModel));
        /// <summary>
        /// The _container.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// The _avm.
        /// </summary>
        private readonly ApplicationMenuViewModel _avm;
        /// <summary>
        /// The _message service.
        /// </summary>
        private readonly IMessageService _messageService;
        /// <summary>
        /// The _tdevm.
        /// </summary>
        private readonly TablesDocumentEditorViewModel _tdevm;

        /// <summary>
        /// Occurs when [select cell].
        /// </summary>
        public event EventHandler<SelectCellEventArgs> SelectCell;

        /// <summary>
        /// Occurs when [refresh table layout].
        /// </summary>
        public event EventHandler<EventArgs> RefreshTableLayout;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableEditorViewModel" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="avm">The avm.</param>
        /// <param name="tdevm">The TDEVM.</param>
        /// <param name="messageService">The message service.</param>
        [InjectionConstructor]
        public TableEditorViewModel(IUnityContainer container, ApplicationMenuViewModel avm, TablesDocumentEditorViewModel tdevm, IMessageService messageService)
        {
            _container = container;
            _avm = avm;
            _tdevm = tdevm;
            _messageService = messageService;

            CopyValueCommand = new DelegateCommand(ExecuteCopyValueCommand, CanExecuteCopyValueCommand);
            SelectRowCommand = new DelegateCommand(ExecuteSelectRowCommand, CanExecuteSelectRowCommand);
            SelectColumnCommand = new DelegateCommand(ExecuteSelectColumnCommand, CanExecuteSelectColumnCommand);
            SelectTableCommand = new DelegateCommand(ExecuteSelectTableCommand, CanExecuteSelectTableCommand);
            ApplyDataTagToSelection = new DelegateCommand(ExecuteApplyDataTagToSelectionCommand, CanExecuteApplyDataTagToSelectionCommand);
            AddCustomValidationRuleCommand = new DelegateCommand(ExecuteAddCustomValidationRuleCommand, CanExecuteAddCustomValidationRuleCommand);

            // These start empty and are keyed by row index and column index.
            RowHeights = new Dictionary<int, double>();
            ColumnWidths = new Dictionary<int, double>();
            SelectedCells = new List<string>();
        }

        /// <summary>
        /// Gets or sets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        public ITableReference Reference { get; set; }

        /// <summary>
        /// Gets or sets the definition.
        /// </summary>
        /// <value>
        /// The definition.
        /// </value>
        public ITableLayoutDefinition Definition { get; set; }

        /// <summary>
        /// Gets or sets the row heights.
        /// </summary>
        /// <value>
        /// The row heights.
        /// </value>
        public Dictionary<int, double> RowHeights { get; set; }

        /// <summary>
        /// Gets or sets the column widths.
        /// </summary>
        /// <value>
        /// The column widths.
        /// </value>
        public Dictionary<int, double> ColumnWidths { get; set; }

        /// <summary>
        /// Gets the selected cells.
        /// </summary>
        /// <value>
        /// The selected cells.
        /// </value>
        public List<string> SelectedCells { get; private set; }

        /// <summary>
        /// Gets the cells.
        /// </summary>
        /// <value>
        /// The cells.
        /// </value>
        public IReadOnlyCollection<ITableDataCellItem> Cells { get { return _avm.CurrentDocument.TableCells.GetCellsByTableId(Reference.ReferenceId); } }

        /// <summary>
        /// Gets the rows.
        /// </summary>
        /// <value>
        /// The rows.
        /// </value>
        public int Rows { get { return Definition == null ? 0 : Definition.Rows; } }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>
        /// The columns.
        /// </value>
        public int Columns { get { return Definition == null ? 0 : Definition.Columns; } }

        /// <summary>
        /// Gets the column offset.
        /// </summary>
        /// <value>
        /// The column offset.
        /// </value>
        public int ColumnOffset { get { return Definition == null ? 0 : Definition.ColumnOffset; } }

        /// <summary>
        /// Gets the copy value command.
        /// </summary>
        /// <value>
        /// The copy value command.
        /// </value>
        public ICommand CopyValueCommand { get; private set; }
        /// <summary>
        /// Gets the copy image.
        /// </summary>
        /// <value>
        /// The copy image.
        /// </value>
        public string CopyImage { get { return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/copy.png"; } }

        /// <summary>
        /// Gets the select row command.
        /// </summary>
        /// <value>
        /// The select row command.
        /// </value>
        public ICommand SelectRowCommand { get; private set; }
        /// <summary>
        /// Gets the select row image.
        /// </summary>
        /// <value>
        /// The select row image.
        /// </value>
        public string SelectRowImage { get { return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/SelectTableRow.png"; } }

        /// <summary>
        /// Gets the select column command.
        /// </summary>
        /// <value>
        /// The select column command.
        /// </value>
        public ICommand SelectColumnCommand { get; private set; }
        /// <summary>
        /// Gets the select column image.
        /// </summary>
        /// <value>
        /// The select column image.
        /// </value>
        public string SelectColumnImage { get { return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/SelectTableColumn.png"; } }

        /// <summary>
        /// Gets the select table command.
        /// </summary>
        /// <value>
        /// The select table command.
        /// </value>
        public ICommand SelectTableCommand { get; private set; }
        /// <summary>
        /// Gets the select table image.
        /// </summary>
        /// <value>
        /// The select table image.
        /// </value>
        public string SelectTableImage { get { return "pack://application:,,,/Telerik.Windows.Controls.RichTextBoxUI;component/Images/MSOffice/16/SelectTable.png"; } }

        /// <summary>
        /// Gets the apply data tag to selection.
        /// </summary>
        /// <value>
        /// The apply data tag to selection.
        /// </value>
        public ICommand ApplyDataTagToSelection { get; private set; }

        /// <summary>
        /// Gets the add custom validation rule command.
        /// </summary>
        /// <value>
        /// The add custom validation rule command.
        /// </value>
        public ICommand AddCustomValidationRuleCommand { get; private set; }

        /// <summary>
        /// Gets the custom validations image.
        /// </summary>
        /// <value>
        /// The custom validations image.
        /// </value>
        public string CustomValidationsImage { get { return "pack://application:,,,/GalveRia.Professional;component/Images/Small/CustomValidations.png"; } }

        /// <summary>
        /// Gets the auto generate validations image.
        /// </summary>
        /// <value>
        /// The auto generate validations image.
        /// </value>
        public string AutoGenerateValidationsImage { get { return "pack://application:,,,/GalveRia.Professional;component/Images/Small/CustomValidationsAutoGenerate.png"; } }

        /// <summary>
        /// Gets the create subtotal image.
        /// </summary>
        /// <value>
        /// The create subtotal image.
        /// </value>
        public string CreateSubtotalImage { get { return "pack://application:,,,/GalveRia.Professional;component/Images/Small/CreateSubtotal.png"; } }

        /// <summary>
        /// Gets the typed dimension header ids.
        /// </summary>
        /// <value>
        /// The typed dimension header ids.
        /// </value>
        public List<string> TypedDimensionHeaderIds
        {
            get
            {
                // This flattens the typed-dimension ids of header cells only, in cell order.
                // Duplicates are kept.
                return Definition.CellData.SelectMany(
                    cell => cell.TypedDimensionIds,
                    (cell, item) => new { cell, item })
                    .Where(a => a.cell.IsTypedDimensionHeader)
                    .Select(a => a.item)
                    .ToList();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is typed dimensional and all manual table.
        /// </summary>
        /// <returns></returns>
        public bool IsTypedDimensionalAndAllManualTable()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TableEditorViewModel"/> is view.
        /// </summary>
        /// <value>
        ///   <c>true</c> if view; otherwise, <c>false</c>.
        /// </value>
        public bool View { get; set; }

        /// <summary>
        /// Determines whether this instance [can execute copy value command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteCopyValueCommand(object parameter)
        {
            return SelectedCells != null && SelectedCells.Count > 0;
        }

        /// <summary>
        /// Executes the copy value command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteCopyValueCommand(object parameter)
        {
            // Selected ids that are not in this table are ignored. The remaining cells are ordered
            // row first and then by column.
            var orderedSelectedCells = Cells.Where(cell => SelectedCells.Contains(cell.Anchor.Id)).OrderBy(cell => cell.DisplayableY).ThenBy(cell => cell.DisplayableX).ToList();
            // Nothing is copied when none of the selected ids belong to this table.
            if (orderedSelectedCells.Count <= 0)
                return;

            var sb = new StringBuilder();

            // The list is sorted by Y and then by X, so First and Last give the top-left and
            // bottom-right corners. The X bounds are correct only for a rectangular selection, and
            // the check below enforces that.
            var minX = orderedSelectedCells.First().DisplayableX;
            var minY = orderedSelectedCells.First().DisplayableY;
            var maxX = orderedSelectedCells.Last().DisplayableX;
            var maxY = orderedSelectedCells.Last().DisplayableY;

            // Copying goes ahead only when the selection exactly fills the rectangle from its
            // first to its last cell. Otherwise the user gets a warning and the clipboard is left
            // unchanged.
            if (ValidSelectionForCopy(minX, minY, maxX, maxY, orderedSelectedCells))
            {
                var lastY = -1;

                for (var y = minY; y <= maxY; y++)
                {
                    for (var x = minX; x <= maxX; x++)
                    {

                        // The -1 sentinel is replaced by the first row on the first pass, so no
                        // line break is written before the first row.
                        if (lastY == -1)
                            lastY = y;

                        // A line break is written only when the row changes, so the text never
                        // ends with a trailing newline.
                        if (y != lastY)
                        {
                            sb.Append(Environment.NewLine);
                            lastY = y;
                        }

                        var cell = orderedSelectedCells.Where(cell => cell.DisplayableX == x && cell.DisplayableY == y).FirstOrDefault();

                        // Positions inside the rectangle with no selected cell still get their
                        // tab, so the columns stay aligned when pasted.
                        if (cell != null)
                            sb.AppendFormat("{0}", cell.Anchor.Data.FormattedDisplayValue);

                        // A tab follows every cell, including the last one in a row, whenever the
                        // selection spans more than one column. For example, a 2x2 block with
                        // values a, b, c and d gives "a\tb\t" + NewLine + "c\td\t". A single
                        // column gets no tabs at all.
                        if ((maxX - minX) > 0)
                            sb.Append("\t");
                    }
                }

                // Figure-dash characters in the formatted values become '0' before the text is
                // written as Unicode text to the clipboard.
                Clipboard.SetText(sb.Replace('‒', '0').ToString(), TextDataFormat.UnicodeText);
            }
            else
                _messageService.ShowWarning(
                    Properties.Resources.TableEditorViewModelCopyMessage,
                    Properties.Resources.TableEditorViewModelCopyTitle);
        }

        /// <summary>
        /// Valids the selection for copy.
        /// </summary>
        /// <param name="minX">The minimum x.</param>
        /// <param name="minY">The minimum y.</param>
        /// <param name="maxX">The maximum x.</param>
        /// <param name="maxY">The maximum y.</param>
        /// <param name="orderedSelectedCells">The ordered selected cells.</param>
        /// <returns></returns>
        private bool ValidSelectionForCopy(int minX, int minY, int maxX, int maxY, IEnumerable<ITableDataCellItem> orderedSelectedCells)
        {
            // This collects every defined cell of the table inside the bounding rectangle, whether
            // or not it is selected.
            var definedCellsWithinSelection =
                Cells.Where(
                    cell =>
                    cell.DisplayableX >= minX && cell.DisplayableX <= maxX && cell.DisplayableY >= minY &&
                    !(cell.DisplayableY > maxY)).ToList();
            // The result is true only when the selected cells and the defined cells in the
            // rectangle are the same set.
            return orderedSelectedCells.AreEquivalent(definedCellsWithinSelection);
        }

        /// <summary>
        /// Determines whether this instance [can execute select row command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteSelectRowCommand(object parameter)
        {
            return SelectedCells != null && SelectedCells.Count > 0;
        }

        /// <summary>
        /// Executes the select row command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteSelectRowCommand(object parameter)
        {
            var cellItems = Cells.Where(cell => SelectedCells.Contains(cell.Anchor.Id));
            // Every row that holds at least one selected cell is expanded to all of that row's
            // cells.
            var rowsToSelect = cellItems.Select(cell => cell.DisplayableY).Distinct().ToList();
            var anchorIdsToSelect = Cells.Where(cell => rowsToSelect.Contains(cell.DisplayableY)).Select(cell => cell.Anchor.Id).ToList();
            // This only raises SelectCell with scrolling turned on. SelectedCells changes only
            // when a handler calls back into ChangeSelection.
            OnSelectCell(anchorIdsToSelect);
        }

        /// <summary>
        /// Determines whether this instance [can execute select column command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteSelectColumnCommand(object parameter)
        {
            return SelectedCells != null && SelectedCells.Count > 0;
        }

        /// <summary>
        /// Executes the select column command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteSelectColumnCommand(object parameter)
        {
            var cellItems = Cells.Where(cell => SelectedCells.Contains(cell.Anchor.Id));
            // Every column that holds at least one selected cell is expanded to all of that
            // column's cells.
            var columnsToSelect = cellItems.Select(cell => cell.DisplayableX).Distinct().ToList();
            var anchorIdsToSelect = Cells.Where(cell => columnsToSelect.Contains(cell.DisplayableX)).Select(cell => cell.Anchor.Id).ToList();
            OnSelectCell(anchorIdsToSelect);
        }

        /// <summary>
        /// Determines whether this instance [can execute select table command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteSelectTableCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Executes the select table command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteSelectTableCommand(object parameter)
        {
            // This selects every cell of the table, and it can run even when nothing is selected.
            OnSelectCell(Cells.Select(c => c.Anchor.Id).ToList());
        }

        /// <summary>
        /// Determines whether this instance [can execute add custom validation rule command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteAddCustomValidationRuleCommand(object parameter)
        {
            // This is enabled from the document editor's selection, not from this table's
            // SelectedCells.
            return _tdevm.SelectedCellAnchorIds.Count > 0;
        }

        /// <summary>
        /// Executes the add custom validation rule command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteAddCustomValidationRuleCommand(object parameter)
        {
            // Users without the PowerUser license stop here before the validation view model is
            // resolved.
            if (!_tdevm.CheckLicenseAccess(LicenseType.Full))
                return;

            var cvvm = _container.Resolve<CustomValidation.CustomValidationViewModel>();
            // The null-conditional call skips the add when resolving returns null.
            cvvm?.AddCommand.Execute(null);
        }

        /// <summary>
        /// Determines whether this instance [can execute apply data tag to selection command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteApplyDataTagToSelectionCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Executes the apply data tag to selection command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteApplyDataTagToSelectionCommand(object parameter)
        {
            var dataTagsPanelViewModel = _container.Resolve<DataTagsPanelViewModel>();
            // The tag comes from the data-tags panel's current node and is applied to the document
            // editor's selection.
            _tdevm.PerformDropTag(dataTagsPanelViewModel.SelectedNode, _tdevm.SelectedCellAnchorIds, !dataTagsPanelViewModel.IsDataAdaptorValueUpdatingDisabled);
        }

        /// <summary>
        /// Changes the selection.
        /// </summary>
        /// <param name="anchorIds">The anchor ids.</param>
        public void ChangeSelection(List<string> anchorIds)
        {
            // The document editor is told first, and then the local list is replaced. Every
            // modification goes through Clear and AddRange, so SelectedCells always holds the same
            // list instance.
            _tdevm.ChangeSelection(anchorIds);
            SelectedCells.Clear();
            SelectedCells.AddRange(anchorIds);
            // This must run after SelectedCells is updated, because it reads the new list to set
            // each cell's IsSelected flag.
            UpdateSelectionState();
        }

        /// <summary>
        /// Performs the drop tag.
        /// </summary>
        /// <param name="taxonomyNode">The taxonomy node.</param>
        /// <param name="anchorIds">The anchor ids.</param>
        /// <param name="updateValue">The update value.</param>
        public void PerformDropTag(TaxonomyNodeBase taxonomyNode, List<string> anchorIds, bool updateValue)
        {
            _tdevm.PerformDropTag(taxonomyNode, anchorIds, updateValue);
        }

        /// <summary>
        /// Refreshes the cell values.
        /// </summary>
        /// <param name="anchorIds">The anchor ids.</param>
        public void RefreshCellValues(IEnumerable<string> anchorIds)
        {
            // Each listed cell is made to raise its value change again, so the bound display
            // refreshes.
            foreach (var cell in GetCellsByAnchorIds(anchorIds))
                cell.ForceValueChanged();
        }

        /// <summary>
        /// Called when [select cell].
        /// </summary>
        /// <param name="anchorIds">The anchor ids.</param>
        public void OnSelectCell(List<string> anchorIds)
        {
            // This overload always scrolls to the cells.
            SelectCell.Raise(this, new SelectCellEventArgs { AnchorIds = anchorIds, ScrollToCells = true });
        }

        /// <summary>
        /// Called when [select cell].
        /// </summary>
        /// <param name="anchorIds">The anchor ids.</param>
        /// <param name="scrollToCell">if set to <c>true</c> [scroll to cell].</param>
        public void OnSelectCell(List<string> anchorIds, bool scrollToCell)
        {
            SelectCell.Raise(this, new SelectCellEventArgs { AnchorIds = anchorIds, ScrollToCells = scrollToCell });
        }

        /// <summary>
        /// Forces the refresh.
        /// </summary>
        public void ForceRefresh()
        {
            OnPropertyChanged("Rows");
            OnPropertyChanged("Columns");
            OnPropertyChanged("ColumnOffset");
            // Bindings are refreshed first, and then the view is asked to rebuild its layout.
            RefreshTableLayout.Raise(this, new EventArgs());
        }

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogError(string message)
        {
            // Recovered errors are logged at Info level, together with the table name.
            Log.InfoFormat("Recovered error: {0}, {1}", message, Reference.Name);
        }

        /// <summary>
        /// Gets the name of the typed dimension.
        /// </summary>
        /// <param name="typedDimensionId">The typed dimension identifier.</param>
        /// <returns></returns>
        internal string GetTypedDimensionName(string typedDimensionId)
        {
            return _tdevm.GetTypedDimensionName(typedDimensionId);
        }

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        internal void Initialise()
        {
            // Only typed-dimensional tables that have a reference need their layout rebuilt here.
            if (Reference == null || !Definition.IsTypedDimensional)
            return;

            // A sheet that is not typed gets its Y-axis header cells rebuilt from the constraints
            // of the first-column cells.
            if (!Definition.IsTypedSheet)
            {
                foreach (var cellData in Cells)
                    Definition.CellData.Add(cellData.CellData);

                var xCells = Cells.Where(c => c.DisplayableX == 1).OrderBy(c => c.DisplayableY)
                    .ToList();

                foreach (var xCell in xCells)
                {
                    // Typed-dimension constraints are left out. Only ordinary constraints become
                    // header cells.
                    foreach (var constraint in xCell.CellData.YConstraints.Where(c => c.Type != "typed-dimension").ToList())
                    {
                        // Constraints of the topmost first-column cell are merged into the
                        // existing first header cell. Each constraint of a later row gets a new
                        // header cell of its own.
                        if (xCells.IndexOf(xCell) == 0)
                            Definition.YAxis[0].HeaderCells[0].AddConstraint(constraint);
                        else
                        {
                            var headerCell = new TableHeaderCellDefinition(new List<TableAxisConstraint> { constraint });
                            Definition.YAxis[0].AddHeaderCell(headerCell);
                        }
                    }
                }

                // Start indexes are recomputed after all header cells are added, so each index
                // matches the cell's final position.
                foreach (var headerCell in Definition.YAxis[0].HeaderCells)
                    headerCell.StartIndex = Definition.YAxis[0].GetHeaderCellIndex(headerCell);
            }
            else
            {
                // First remove all previous cell references
                foreach (var c in Definition.DataCells)
                    Definition.CellData.Remove(c);

                // Old data cells are removed before the current cells are added, so running this
                // again does not duplicate cell data.
                foreach (var cellData in Cells)
                    Definition.CellData.Add(cellData.CellData);
            }

            // Rows, Columns and ColumnOffset read from Definition, so they are re-announced after
            // the header and cell data above have been rebuilt.
            OnPropertyChanged(() => Rows);
            OnPropertyChanged(() => Columns);
            OnPropertyChanged(() => ColumnOffset);
        }

        /// <summary>
        /// Gets the selected cell set.
        /// </summary>
        /// <param name="anchorId">The anchor identifier.</param>
        /// <param name="modifiers">The modifiers.</param>
        internal void GetSelectedCellSet(string anchorId, TableControlModifierKeys modifiers)
        {
            var anchorIds = new List<string>();

            switch (modifiers)
            {
                // A plain click replaces the whole selection with the clicked cell.
                case TableControlModifierKeys.None:
                    anchorIds.Add(anchorId);
                    break;
                case TableControlModifierKeys.Append:
                    anchorIds.AddRange(SelectedCells);
                    // Ctrl toggles the clicked cell: it is added when absent and removed when
                    // already selected.
                    if (!SelectedCells.Contains(anchorId))
                        anchorIds.Add(anchorId);
                    else
                        anchorIds.Remove(anchorId);
                    break;
                case TableControlModifierKeys.SelectBlock:
                    // Shift with an empty selection behaves like a plain click.
                    if (SelectedCells.Any())
                    {
                    anchorIds.AddRange(SelectedCells);
                    // The most recently added id serves as the range anchor.
                    var lastSelectedCellId = SelectedCells.Last();

                    var lastSelectedItem = Cells.Where(cell => cell.TagIdRef == lastSelectedCellId).FirstOrDefault();
                    var currentSelectedItem = Cells.Where(cell => cell.TagIdRef == anchorId).FirstOrDefault();

                        // If either cell is not found in this table, the selection stays as it
                        // was.
                        if (lastSelectedItem != null && currentSelectedItem != null)
                        {
                            var cellsWithGivenIds = new List<ITableDataCellItem> { lastSelectedItem, currentSelectedItem };
                            // The two corner cells are ordered by row, so minY and maxY come from
                            // positions 0 and 1. X is not ordered the same way, so Math.Min and
                            // Math.Max take the column bounds from both cells.
                            var sortedCellsWithGivenIds = cellsWithGivenIds.OrderBy(item => item.DisplayableY);
                            var sortedCoordinates = new List<ITableDataCellItem>(sortedCellsWithGivenIds.ThenBy(item => item.DisplayableX));
                            var minY = sortedCoordinates[0].DisplayableY;
                            var maxY = sortedCoordinates[1].DisplayableY;
                            var minX = Math.Min(sortedCoordinates[0].DisplayableX, sortedCoordinates[1].DisplayableX);
                            var maxX = Math.Max(sortedCoordinates[0].DisplayableX, sortedCoordinates[1].DisplayableX);

                            // Every defined cell in the rectangle between the two corners is added
                            // to the existing selection. Gaps where no cell exists are skipped.
                            for (var y = minY; y <= maxY; y++)
                            {
                                for (var x = minX; x <= maxX; x++)
                                {
                                    var cell = Cells.Where(cell => cell.DisplayableX == x && cell.DisplayableY == y).FirstOrDefault();
                                    if (cell != null)
                                        anchorIds.Add(cell.TagIdRef);
                                }
                            }

                            // Distinct removes cells that were already selected, keeping the order
                            // in which ids were first added.
                            anchorIds = new List<string>(anchorIds.Distinct());
                        }
                    }
                    else
                    {
                        anchorIds.Add(anchorId);
                    }
                    break;
            }

            // All three modifier cases end here, so the editor, SelectedCells and the cells'
            // IsSelected flags are updated together.
            ChangeSelection(anchorIds);
        }

        /// <summary>
        /// Updates the state of the selection.
        /// </summary>
        private void UpdateSelectionState()
        {
            // Every cell in the table is visited, so cells that are no longer selected are cleared
            // as well as new ones being set.
            foreach (var item in Cells)
                item.IsSelected = SelectedCells.Contains(item.TagIdRef);
        }

        /// <summary>
        /// Force UI pump override.
        /// </summary>
        internal new void ForceUIPumpOverride()
        {
            ForceUIPump();
        }

        /// <summary>
        /// Gets the cells by anchor ids.
        /// </summary>
        /// <param name="anchorIds">The anchor ids.</param>
        /// <returns></returns>
        private IEnumerable<ITableDataCellItem> GetCellsByAnchorIds(IEnumerable<string> anchorIds)
        {
            return _avm.CurrentDocument.TableCells.GetCellsByAnchorRefs(anchorIds);
        }

        /// <summary>
        /// Called when [no drop].
        /// </summary>
        internal void ShowNoDropMessage()
        {
            _messageService.ShowInformation(Properties.Resources.TableEditorViewModelNoDropMessage, Properties.Resources.TableEditorViewModelMessageBoxDialogCaption);
        }
    }
}
