/*
 * Wraps one table data cell for display, exposing its anchor id, formatted value and tool tip, and
 * tracking its selection and drag-over state. Value and ToolTipValue are read from the cell on
 * every get. RefreshValue therefore only has to raise their change notifications for bindings to
 * fetch current data.
 */
using EnsureThat;

using Services.Contracts;

using Common.ViewModelInfrastructure;
using Data.Enums;
using Data.Interfaces;

namespace Controls.TableEditor.ViewModels.DataCells {
    internal sealed class DataCellViewModel : CellViewModelBase {
        #region Private fields

        private readonly ITableDataCellItem _cell;
        private readonly ICellToolTipProvider _cellToolTipProvider;

        #endregion Private fields

        public DataCellViewModel(
            ITableDataCellItem cell,
            ICellToolTipProvider cellToolTipProvider,
            int column)
            : base(column) {
            Ensure.That(cell, nameof(cell)).IsNotNull();
            Ensure.That(cellToolTipProvider, nameof(cellToolTipProvider)).IsNotNull();

            _cell = cell;
            _cellToolTipProvider = cellToolTipProvider;

            AnchorId = _cell.TagIdRef;
            // Fixed at construction from the cell's data type: true for numeric and date cells.
            IsNumberOrDate = _cell.DataType == DataType.Numeric || _cell.DataType == DataType.Date;

            // Raised here so bindings read the first value and tool tip.
            RefreshValue();
        }

        public string AnchorId { get; }

        public string ToolTipValue {
            get {
                return _cellToolTipProvider.GetCellToolTip(_cell);
            }
        }

        public bool IsDraggedOver { get; set; }

        public bool IsNumberOrDate { get; }

        public string Value {
            get {
                // Falls back to an empty string when the cell has no anchor, the anchor has no
                // data or the formatted value is null.
                return _cell.Anchor?.Data?.FormattedDisplayValue ?? string.Empty;
            }
        }

        #region IsSelected

        private bool _isSelected;

        public bool IsSelected {
            get { return _isSelected; }
            set { SetValue(ref _isSelected, value); }
        }

        #endregion IsSelected

        public void RefreshValue() {
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(ToolTipValue));
        }
    }
}
