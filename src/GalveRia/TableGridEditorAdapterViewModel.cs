/*
 * Adapts a table grid editor control to the ITableEditor contract. It builds the cells of the
 * current table from the open document and indexes them by their cell data. It pushes that index,
 * the layout definition and the table reference into the grid editor. Selection changes in the
 * grid are forwarded to the tables document editor, and selection requests from outside are passed
 * back to the grid. Reference and Definition must be set before ForceRefresh is called, because
 * the refresh reads both.
 */
using Data.Interfaces;
using Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Controls.TableEditor.Infrastructure;
using Controls.TableEditor.Interfaces;
using GalaSoft.MvvmLight.Command;

namespace GalveRia
{
    internal sealed class TableGridEditorAdapterViewModel 
        : ITableEditor
    {
        #region Fields

        private readonly ApplicationMenuViewModel _applicationMenu;
        private readonly TablesDocumentEditorViewModel _tablesDocumentEditor;
        private readonly ITableGridEditor _tableGridEditor;
        private readonly IApplyTag _applyTag;
        /// <summary>
        /// Cache for TypedDimensionHeaderIds; null means it must be rebuilt from Definition on the
        /// next read.
        /// </summary>
        private List<string> _typedDimensionHeaderIds;

        /// <summary>
        /// Index from each cell's data to its cell item, rebuilt on every refresh and handed to the
        /// grid editor as a read-only dictionary.
        /// </summary>
        private readonly IDictionary<ITableCellData, ITableDataCellItem> _cellItemByCellDataIndex =
            new Dictionary<ITableCellData, ITableDataCellItem>();

        #endregion Fields

        #region Ctor

        public TableGridEditorAdapterViewModel(
            ApplicationMenuViewModel applicationMenu,
            TablesDocumentEditorViewModel tablesDocumentEditor,
            ITableGridEditor tableGridEditor,
            IApplyTag applyTag)
        {
            _applicationMenu = applicationMenu;
            _tablesDocumentEditor = tablesDocumentEditor;
            _tableGridEditor = tableGridEditor;
            _applyTag = applyTag;
            // Cells starts as an empty list, so IsTypedDimensionalAndAllManualTable and
            // GenerateCellIndex work before the first refresh.
            InitializeMembers();
            InitializeCommands();
            AttachHandlers();
        }

        private void InitializeMembers()
        {
            Cells = new List<Data.TableDataCellItem>();
        }

        private void InitializeCommands()
        {
            ApplyDataTagToSelection = new RelayCommand(DoApplyDataTagToSelection);
        }

        private void AttachHandlers()
        {
            // The weak event manager subscribes without the grid editor's event holding a strong
            // reference to this adapter.
            WeakEventManager<ITableGridEditor, SelectedCellsChangedEventArgs>.AddHandler(
                _tableGridEditor,"SelectedCellsChanged",OnSelectedCellsChanged);
        }

        private void DoApplyDataTagToSelection()
        {
            _applyTag.ApplyTagToSelection();
        }

        private void OnSelectedCellsChanged(
            object sender,
            SelectedCellsChangedEventArgs e)
        {
            // The grid's selected anchor ids are copied into a list and passed to the document
            // editor, so grid selection drives the document's selection.
            _tablesDocumentEditor.ChangeSelection(e.SelectedAnchorIds.ToList());
        }

        #endregion #region Ctor

        #region Properties

        public ITableGridEditor TableGridEditor => _tableGridEditor;

        public ITableReference Reference { get; set; }

        public ITableLayoutDefinition Definition { get; set; }

        public IReadOnlyCollection<ITableDataCellItem> Cells { get; private set; }
        
        /// <summary>
        /// Lazily built from Definition on first read; ForceRefresh clears it and then rebuilds it
        /// at once.
        /// </summary>
        public List<string> TypedDimensionHeaderIds
        {
            get
            {
                if (_typedDimensionHeaderIds == null)
                    GenerateTypedDimensionHeaderIds();

                return _typedDimensionHeaderIds;
            }
        }

        #endregion #region Properties

        #region Methods

       /// <summary>
       /// The order matters: cells must be regenerated before the index is built from them, and the
       /// index must be complete before ReloadTable passes it to the grid editor.
       /// </summary>
       public void ForceRefresh()
        {
            ClearTypedDimensionHeaderIds();

            GenerateCells();

            GenerateCellIndex();

            GenerateTypedDimensionHeaderIds();

            UpdateTableName();

            ReloadTable();
        }

        public void RefreshCellValues(IEnumerable<string> anchorIds)
        {
            _tableGridEditor.RefreshCellValues(anchorIds);
        }

        public void OnSelectCell(List<string> anchorIds)
        {
            OnSelectCell(anchorIds, false);
        }

        public void OnSelectCell(List<string> anchorIds, bool scrollToCells)
        {
            _tableGridEditor.SelectCells(anchorIds, scrollToCells);
        }

        public ICommand ApplyDataTagToSelection { get; private set; }

        public bool IsTypedDimensionalAndAllManualTable()
        {
            // True when no cell has an adaptor type other than ManualDataAdaptor's type name, so
            // an empty table also gives true; for example, two manual cells give true, while one
            // manual and one other cell give false.
            return !Cells
                .Where(c => c.Anchor.Data.AdaptorType != typeof (ManualDataAdaptor).ToString())
                .ToList().Any();
        }
        
        #endregion Methods

        #region Private Methods

        private void ReloadTable()
        {
            _tableGridEditor.LoadTable(
                new ReadOnlyDictionary<ITableCellData, ITableDataCellItem>(
                    _cellItemByCellDataIndex),
                Definition, 
                Reference);
        }

        private void GenerateCells()
        {
            // When any condition fails, for example when the current document is not a DPM
            // document, Cells keeps its previous value and is not cleared.
            if (Definition != null && 
                Reference != null && 
                _applicationMenu != null && 
                _applicationMenu.CurrentDocument != null &&
                _applicationMenu.CurrentDocument.IsDPMDocument)
            {
                Cells = _applicationMenu.CurrentDocument.TableCells
                    .GetCellsByTableId(Reference.ReferenceId);
            }
        }

        private void GenerateCellIndex()
        {
            _cellItemByCellDataIndex.Clear();
            foreach (var cellItem in Cells)
            {
                // The indexer assignment overwrites an existing entry, so if two cells share the
                // same cell data, the last one wins instead of throwing.
                _cellItemByCellDataIndex[cellItem.CellData] = cellItem;
            }
        }

        private void GenerateTypedDimensionHeaderIds()
        {
            // Collects the typed dimension ids of every header cell in the layout into one flat
            // list, keeping duplicates.
            _typedDimensionHeaderIds = Definition.CellData
                .Where(tdc => tdc.IsTypedDimensionHeader)
                .SelectMany(tdc => tdc.TypedDimensionIds).ToList();
        }

        private void ClearTypedDimensionHeaderIds()
        {
            _typedDimensionHeaderIds = null;
        }

        #endregion Private Methods

        private void UpdateTableName()
        {
            // Copies the reference's name into the grid editor's table name shown for the loaded
            // table.
            _tableGridEditor.TableName = Reference.Name;
        }
    }
}
