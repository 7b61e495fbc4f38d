/*
 * Represents one table cell (row header, column header, data point or placeholder) as a lazily
 * created WPF element on a virtual canvas. The constructor computes Bounds from the view model's
 * column widths and row heights, and the canvas then calls CreateVisual and DisposeVisual as the
 * cell enters and leaves view. The element built depends on the cell type. Each element wires
 * mouse, drag-and-drop and property-change handlers back into this object, and DisposeVisual
 * detaches them through the shared _eventBoundObjects list. Header cells carry a comma-separated
 * list of anchor ids in their Tag, while data cells carry a single id. Clicks and drops turn that
 * list into selection or tagging calls on the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Telerik.Windows.DragDrop;

using Common.Helpers;
using Controls.VirtualCanvas;
using GalveRia;
using GalveRia.Converters;
using Data;
using Data.Enums;
using Data.Interfaces;
using Services;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Presentation.Common;

using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace Controls
{
    public class TableVirtualChild : IVirtualChild
    {
        public Rect Bounds { get; private set; }
        public UIElement Visual { get; private set; }
        /// <summary>
        /// Computed on every read by asking the provider, so it changes only when the binding is
        /// told to read it again (see OnCellPropertyChanged).
        /// </summary>
        public string ToolTipValue { get { return _cellToolTipProvider.GetCellToolTip(_bindingData); } }
        /// <summary>
        /// Kept from the data cell's tooltip binding so property changes on the bound item can
        /// force the tooltip content to refresh.
        /// </summary>
        public System.Windows.Data.BindingExpressionBase ToolTipBindingExpression { get; private set; }
        public double ActualRowHeight { get; set; }
        public string UniqueId
        {
            get
            {
                // Cells without binding data (headers, placeholders) report an empty id.
                return _bindingData == null ? string.Empty : _bindingData.TagIdRef;
            }
        }

        private readonly TableVirtualChildType _type;
        private readonly ITableCellData _visualData;
        private readonly ITableDataCellItem _bindingData;
        private readonly ITableLayoutDefinition _definition;
        private readonly TableEditorViewModel _vm;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICellToolTipProvider _cellToolTipProvider;
        private readonly double _maxColumnWidth;
        private readonly double _minColumnWidth;
        /// <summary>
        /// Every object that received a handler while the visual was built; DisposeVisual walks
        /// this list and then clears it.
        /// </summary>
        private readonly List<object> _eventBoundObjects;
        /// <summary>
        /// The selection frame inside a data cell; set only while a data point visual exists.
        /// </summary>
        private Border _selectedBorderEffect;

        public TableVirtualChild(ITableCellData visualData, ITableDataCellItem bindingData, double maxColumnWidth, double minColumnWidth, TableVirtualChildType type, TableEditorViewModel vm, 
            ICurrentDocumentService currentDocumentService, ICellToolTipProvider cellToolTipProvider)
        {
            _visualData = visualData;
            _bindingData = bindingData;
            _maxColumnWidth = maxColumnWidth;
            _minColumnWidth = minColumnWidth;
            _type = type;
            _vm = vm;
            _currentDocumentService = currentDocumentService;
            _cellToolTipProvider = cellToolTipProvider;
            // The layout definition is read once here, while position and size calculations go
            // back to _vm.Definition and the view model's width and height tables.
            _definition = vm.Definition;
            _eventBoundObjects = new List<object>();
            // Bounds must be valid before CreateVisual, because every visual sizes itself from
            // Bounds.Width and Bounds.Height.
            RecalculateBounds();
        }

        /// <summary>
        /// Call again after column widths or row heights change; existing visuals keep the old size
        /// until they are recreated.
        /// </summary>
        public void RecalculateBounds()
        {
            var x = GetXValue(_type);
            var y = GetYValue(_type);
            var width = GetColumnWidth();
            var height = GetRowHeight();

            Bounds = new Rect(x, y, width, height);
        }

        /// <summary>
        /// Sums the rounded widths of the columns to the left of this cell. Column headers, data
        /// points and placeholders start counting at ColumnOffset, so their x is measured from the
        /// first non-header column, while row headers start at column 0. Example: ColumnOffset 2,
        /// widths 100, 80, 120, 90, data point at X 3 gives x = 120.
        /// </summary>
        private int GetXValue(TableVirtualChildType type)
        {
            var x = 0;
            var skipCells = (type == TableVirtualChildType.ColumnHeader || type == TableVirtualChildType.Datapoint ||
                             type == TableVirtualChildType.Placeholder)
                ? _vm.Definition.ColumnOffset
                : 0;

            for (var i = skipCells; i < _visualData.X; i++)
            {
                // Each width is rounded to a whole number before it is added, so x can drift
                // slightly from the sum of the unrounded widths.
                x += Convert.ToInt32(_vm.ColumnWidths[i]);
            }

            // A placeholder in the last column is pushed past that column plus the vertical
            // scrollbar width, leaving room beside the scrollbar.
            if (_visualData.X == _vm.Definition.Columns - 1 && type == TableVirtualChildType.Placeholder)
            {
                x += Convert.ToInt32(_vm.ColumnWidths[_visualData.X]) +
                     Convert.ToInt32(SystemParameters.VerticalScrollBarWidth);
            }

            return x;
        }

        private int GetYValue(TableVirtualChildType type)
        {
            var y = 0;
            // Column headers count rows from 0; every other type skips the RowOffset header rows,
            // so data y is measured from the first data row.
            var skipCells = (type == TableVirtualChildType.ColumnHeader) ? 0 : _vm.Definition.RowOffset;

            for (var i = skipCells; i < _visualData.Y; i++)
            {
                y += Convert.ToInt32(_vm.RowHeights[i]);
            }

            // A placeholder in the last row is moved down by the horizontal scrollbar height only;
            // unlike x, the row's own height is not added.
            if (_visualData.Y == _vm.Definition.Rows - 1 && type == TableVirtualChildType.Placeholder)
            {
                y += Convert.ToInt32(SystemParameters.HorizontalScrollBarHeight);
            }

            return y;
        }

        /// <summary>
        /// Adds the heights of all spanned rows. Rows missing from RowHeights add nothing, so a
        /// cell spanning unknown rows can end up with height 0.
        /// </summary>
        private double GetRowHeight()
        {
            var height = 0.0;
            for (var i = _visualData.Y; i < _visualData.Y + _visualData.RowSpan; i++)
            {
                if (_vm.RowHeights.ContainsKey(i))
                {
                    height += _vm.RowHeights[i];
                }
            }

            return height;
        }

        /// <summary>
        /// Adds the widths of all spanned columns; ColumnWidths must have an entry for each of
        /// them, or the indexer throws. Example: X 1, ColSpan 2, widths 100, 80, 120 gives 200.
        /// </summary>
        private double GetColumnWidth()
        {
            var width = 0.0;
            for (var i = _visualData.X; i < _visualData.X + _visualData.ColSpan; i++)
            {
                width += _vm.ColumnWidths[i];
            }

            return width;
        }

        public UIElement CreateVisual(VirtualCanvas.VirtualCanvas parent)
        {
            // Visual is replaced on each call; for a type not listed it keeps its previous value,
            // which is then returned.
            switch (_type)
            {
                case TableVirtualChildType.RowHeader:
                    Visual = GetRowHeaderContent(parent);
                    break;
                case TableVirtualChildType.ColumnHeader:
                    Visual = GetColumnHeaderContent(parent);
                    break;
                case TableVirtualChildType.Datapoint:
                    Visual = GetDatapointContent(parent);
                    break;
                case TableVirtualChildType.Placeholder:
                    Visual = GetPlaceholderContent();
                    break;
            }

            return Visual;
        }

        /// <summary>
        /// Clearing Visual also turns OnCellPropertyChanged into a no-op for any notification that
        /// still arrives.
        /// </summary>
        public void DisposeVisual()
        {
            UnbindEventObjects();
            _selectedBorderEffect = null;
            Visual = null;
        }

        private UIElement GetPlaceholderContent()
        {
            // A label holding a single space keeps the placeholder cell measurable while showing
            // nothing.
            return new Label { Content = " " };
        }

        private UIElement GetDatapointContent(VirtualCanvas.VirtualCanvas parent)
        {
            // Each flagged side becomes a 1-pixel border line; unflagged sides get no line, so
            // neighbouring cells draw the shared edge.
            var left = _visualData.Borders.HasFlag(CellBorders.Left) ? 1 : 0;
            var top = _visualData.Borders.HasFlag(CellBorders.Top) ? 1 : 0;
            var right = _visualData.Borders.HasFlag(CellBorders.Right) ? 1 : 0;
            var bottom = _visualData.Borders.HasFlag(CellBorders.Bottom) ? 1 : 0;

            // The border is one pixel larger than Bounds so that the right and bottom lines
            // overlap those of the next cell. The "brd" prefix keeps the GUID-based Name a valid
            // element name.
            var border = new Border
            {
                Width = Bounds.Width + 1,
                Height = Bounds.Height + 1,
                Name = "brd" + Guid.NewGuid().ToString().Replace("-", ""),
                BorderBrush = FixedTablePalette.Current.DataCellBorderBrush,
                BorderThickness = new Thickness(left, top, right, bottom)
            };

            var cellContainer = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            border.Child = cellContainer;

            // NaN size lets the selection frame fill the grid cell; its brush follows the item's
            // IsSelected through the converter, and z-index 2 places it above the cell border.
            _selectedBorderEffect = new Border { Width = Double.NaN, Height = Double.NaN, BorderThickness = new Thickness(1) };
            var borderBrushBinding = new Binding("IsSelected") { Source = _bindingData, Converter = new BooleanToSelectionBrushConverter(), Mode = BindingMode.OneWay };
            _selectedBorderEffect.SetBinding(Border.BorderBrushProperty, borderBrushBinding);
            Panel.SetZIndex(_selectedBorderEffect, 2);

            var textBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                TextAlignment = (_visualData.DataType == DataType.Numeric) ? TextAlignment.Right : TextAlignment.Left,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Foreground = FixedTablePalette.Current.DataCellForegroundBrush,
                Margin = new Thickness(5, 1, 5, 0),
                Padding = new Thickness(0,3,0,0),
            };

            var dataCell = _bindingData;
            if (dataCell != null)
            {
                var textBlockBinding = new Binding("Value") { Source = dataCell, Mode = BindingMode.OneWay };
                textBlock.SetBinding(TextBlock.TextProperty, textBlockBinding);
                // This replaces the alignment chosen from the layout type with the item's own
                // type; numeric values (this version's type for currency too) are right-aligned.
                textBlock.TextAlignment = dataCell.DataType == DataType.Numeric ? TextAlignment.Right : TextAlignment.Left;
                // The subscription is recorded so DisposeVisual can remove it; without that, the
                // item would keep this cell alive after its visual is gone.
                dataCell.PropertyChanged += OnCellPropertyChanged;
                _eventBoundObjects.Add(dataCell);

                // The style must exist in application resources; FindResource throws if it does
                // not.
                var toolTip = new ToolTip(){Style = (Style)Application.Current.FindResource("FixedFormatCellToolTipStyle")};
                var binding = new Binding("ToolTipValue") { Source = this, Mode = BindingMode.OneWay };
                ToolTipBindingExpression = toolTip.SetBinding(ToolTip.ContentProperty, binding);
                textBlock.ToolTip = toolTip;

                // The maximum duration keeps the tooltip open for as long as the pointer stays on
                // the cell.
                ToolTipService.SetShowDuration(textBlock, Int32.MaxValue);

                // The single anchor id in Tag is what selection, right-click and drag-and-drop
                // read back as the cell's tag list.
                textBlock.Tag = dataCell.TagIdRef;
                textBlock.MouseLeftButtonUp += SelectionHandler;
                textBlock.MouseRightButtonUp += RightClickHandler;
                _eventBoundObjects.Add(textBlock);

                DragDropManager.AddDragOverHandler(textBlock, OnDragOver);
                DragDropManager.AddDropHandler(textBlock, OnDrop);
            }

            _selectedBorderEffect.Child = textBlock;
            cellContainer.Children.Add(_selectedBorderEffect);
            // Inside the container the frame and text sit at z-index 2, and the outer border is
            // placed at 1 on the canvas.
            Panel.SetZIndex(cellContainer, 2);

            Panel.SetZIndex(border, 1);

            return border;
        }

        private UIElement GetColumnHeaderContent(VirtualCanvas.VirtualCanvas parent)
        {
            // Container element
            var border = new Grid
            {
                Width = Bounds.Width,
                Height = Bounds.Height,
                Children = { CreateHeaderBorder() }
            };

            // Create table header grid
            var header = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(1, 1, 0, 0)
            };

            border.Children.Add(header);

            // This overrides the Stretch value set above, so the header grid is centered in the
            // cell.
            header.HorizontalAlignment = HorizontalAlignment.Center;
            for (var i = 0; i < _visualData.ColSpan; i++)
            {
                // Each spanned column gets a fixed width of 150 here, independent of the min/max
                // widths used for row headers.
                header.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 150, MaxWidth = 150 });
            }

            // Column header handlers
            if (_visualData.Labels.Any())
            {
                header.Cursor = border.Cursor = Cursors.Hand;
                header.ForceCursor = border.ForceCursor = true;
                header.MouseLeftButtonUp += HeaderCellMouseLeftButtonUp;
                border.MouseLeftButtonUp += HeaderCellMouseLeftButtonUp;
                _eventBoundObjects.Add(header);
                _eventBoundObjects.Add(border);

                // The tag lists the anchor ids of every data point whose column lies within this
                // header's span, so a click selects the whole column block.
                header.Tag = border.Tag = GetTagListFromCellData(_visualData, _definition.CellData, Orientation.Vertical);

                DragDropManager.AddDragOverHandler(header, OnDragOver);
                DragDropManager.AddDragOverHandler(border, OnDragOver);
                DragDropManager.AddDropHandler(header, OnDrop);
                DragDropManager.AddDropHandler(border, OnDrop);

            }

            // Add Column Headers
            foreach (var label in _visualData.Labels)
            {
                // IndexOf returns the position of the label's first occurrence in the list.
                var index = _visualData.Labels.IndexOf(label);
                var textBlock = new TextBlock
                {
                    Text = label,
                    TextWrapping = TextWrapping.NoWrap,
                    Margin = new Thickness(5),
                    Foreground = FixedTablePalette.Current.HeaderForegroundBrush,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    ToolTip = label,
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                // Every label but the last gets its own auto-height row across all spanned
                // columns; 150 per column minus the 10 pixels of left and right margin caps its
                // width. Example: ColSpan 2 gives a limit of 290.
                if (index != _visualData.Labels.Count - 1)
                {
                    textBlock.MaxWidth = 150 * _visualData.ColSpan - 10;

                    header.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto
                    });

                    Grid.SetColumn(textBlock, 0);
                    Grid.SetColumnSpan(textBlock, _visualData.ColSpan);
                }
                else
                {
                    // The last label sits at the bottom of the header, nearest the data.
                    textBlock.VerticalAlignment = VerticalAlignment.Bottom;
                    if (_visualData.RowSpan > 1)
                    {
                        // In a header spanning several rows, the last label is placed only in the
                        // RollupX column and capped at 140, which is 150 minus its margins.
                        textBlock.MaxWidth = 140;
                        header.RowDefinitions.Add(new RowDefinition());
                        Grid.SetColumn(textBlock, _visualData.RollupX);
                        Grid.SetColumnSpan(textBlock, 1);
                    }
                    else
                    {

                        textBlock.MaxWidth = 150 * _visualData.ColSpan - 10;

                        header.RowDefinitions.Add(new RowDefinition());
                        Grid.SetColumn(textBlock, 0);
                        Grid.SetColumnSpan(textBlock, _visualData.ColSpan);
                    }
                }

                Grid.SetRow(textBlock, index);
                header.Children.Add(textBlock);
            }

            if (_visualData.Labels.Any())
            {
                // The hover style is applied only to headers that are clickable.
                SetDataHeaderBackground(border);
            }

            return border;
        }

        private Border CreateHeaderBorder()
        {
            var left = _visualData.Borders.HasFlag(CellBorders.Left) ? 1 : 0;
            var top = _visualData.Borders.HasFlag(CellBorders.Top) ? 1 : 0;
            // The right and bottom lines are also drawn when the header's span reaches the table's
            // last column or row, closing the table's outer edge.
            var right = (_visualData.Borders.HasFlag(CellBorders.Right) || _visualData.SpannedX == _definition.Columns - 1) ? 1 : 0;
            var bottom = (_visualData.Borders.HasFlag(CellBorders.Bottom) || _visualData.SpannedY == _definition.Rows - 1) ? 1 : 0;

            return new Border
            {
                Margin = new Thickness(0, 0, -1, -1),
                Name = "brd" + Guid.NewGuid().ToString().Replace("-", ""),
                BorderBrush = FixedTablePalette.Current.HeaderBorderBrush,
                BorderThickness = new Thickness(left, top, right, bottom)
            };
        }

        /// <summary>
        /// The style supplies the normal background and a mouse-over background through a trigger;
        /// a local Background value set on the element would take precedence over both.
        /// </summary>
        private static void SetDataHeaderBackground(Panel header)
        {
            header.Style = new Style
            {
                TargetType = header.GetType(),
                Setters = { new Setter(Panel.BackgroundProperty, FixedTablePalette.Current.HeaderBackgroundBrush) },
                Triggers = { new Trigger { Property = UIElement.IsMouseOverProperty, Value = true, Setters ={new Setter(Panel.BackgroundProperty, FixedTablePalette.Current.MouseOverHeaderBackgroundBrush)}} }
            };
        }

        private UIElement GetRowHeaderContent(VirtualCanvas.VirtualCanvas parent)
        {
            var border = new Grid
            {
                Width = Bounds.Width,
                Height = Bounds.Height,
                Children = { CreateHeaderBorder() }
            };

            var header = new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(1, 1, 0, 0)
            };
            border.Children.Add(header);

            // Row header column widths are limited by the min and max widths given to the
            // constructor.
            for (var i = 0; i < _visualData.ColSpan; i++)
            {
                header.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = _minColumnWidth, MaxWidth = _maxColumnWidth });
            }

            if (_visualData.IsTypedDimensionHeader)
            {
                // This clears the labels on the shared layout data itself, so typed dimension
                // headers never show their stored labels.
                _visualData.Labels.Clear();
            }

            // When the table has no data cells yet, the header instead shows one explanatory label
            // naming the typed dimensions.
            if (_visualData.IsTypedDimensionHeader && !_definition.DataCells.Any())
            {
                var list = GetTypedDimensionsListName(_visualData.TypedDimensionIds.ToList());
                _visualData.Labels.Add(string.Format("Rows populated by a dataset associated with the {0} dimension(s). Create, complete and process an import template to create rows.", list));
            }

            // Row header events
            if (_visualData.Labels.Any())
            {
                header.Cursor = border.Cursor = Cursors.Hand;
                header.ForceCursor = border.ForceCursor = true;
                header.MouseLeftButtonUp += HeaderCellMouseLeftButtonUp;
                border.MouseLeftButtonUp += HeaderCellMouseLeftButtonUp;
                _eventBoundObjects.Add(header);
                _eventBoundObjects.Add(border);

                // The tag lists the anchor ids of every data point whose row lies within this
                // header's span.
                header.Tag = border.Tag = GetTagListFromCellData(_visualData, _definition.CellData, Orientation.Horizontal);

                DragDropManager.AddDragOverHandler(header, OnDragOver);
                DragDropManager.AddDragOverHandler(border, OnDragOver);
                DragDropManager.AddDropHandler(header, OnDrop);
                DragDropManager.AddDropHandler(border, OnDrop);
            }

            foreach (var label in _visualData.Labels)
            {
                var index = _visualData.Labels.IndexOf(label);
                var textBlock = new TextBlock
                {
                    Text = label,
                    TextWrapping = TextWrapping.NoWrap,
                    Margin = new Thickness(5),
                    Foreground = FixedTablePalette.Current.HeaderForegroundBrush,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    ToolTip = label,
                    HorizontalAlignment = _visualData.Labels.IndexOf(label) == _visualData.Labels.Count - 1 && _visualData.Labels.Count > 1 ? HorizontalAlignment.Right : HorizontalAlignment.Left,
                    MaxWidth = _maxColumnWidth * _visualData.ColSpan,
                };

                if (index > 0)
                {
                    // Each label after the first adds one more column, so label i can be placed at
                    // column i.
                    header.ColumnDefinitions.Add(new ColumnDefinition());
                }

                var heightBinding = new Binding("ActualHeight") { Source = textBlock, Mode = BindingMode.OneWay };
                header.SetBinding(RowDefinition.MinHeightProperty, heightBinding);
                var widthBinding = new Binding("ActualWidth") { Source = textBlock, Mode = BindingMode.OneWay };
                header.SetBinding(ColumnDefinition.MaxWidthProperty, widthBinding);

                Grid.SetColumn(textBlock, index);
                Grid.SetColumnSpan(textBlock, _visualData.ColSpan);
                header.Children.Add(textBlock);
            }

            if (_visualData.Labels.Any())
            {
                if (_visualData.IsTypedDimensionHeader)
                {
                    // Typed dimension headers get a fixed local background and no hover style.
                    border.Background = FixedTablePalette.Current.TypedDimensionHeaderBackgroundBrush;
                    
                }
                else
                {
                    SetDataHeaderBackground(border);
                }
            }

            return border;
        }

        private string GetTagListFromCellData(ITableCellData cellItem, IEnumerable<ITableCellData> cells, Orientation orientation)
        {
            // Without cell data, an error is logged and an empty tag is returned, which leaves the
            // header unclickable for selection.
            if (cells == null)
            {
                _vm.LogError("Table definition without celldata while getting tags for table header");
                return string.Empty;
            }

            var containedCells = new List<ITableCellData>();
            switch (orientation)
            {
                // Horizontal is used for row headers: it keeps data points whose row lies between
                // Y and SpannedY inclusive. Example: Y 3, SpannedY 4 keeps data points in rows 3
                // and 4.
                case Orientation.Horizontal:
                    containedCells = cells.Where(cell => (cell.Y >= cellItem.Y) && (cell.Y <= cellItem.SpannedY) && cell.IsDataPoint).ToList();
                    break;
                // Vertical is used for column headers and selects by column range in the same way.
                case Orientation.Vertical:
                    containedCells = cells.Where(cell => (cell.X >= cellItem.X) && (cell.X <= cellItem.SpannedX) && cell.IsDataPoint).ToList();
                    break;
            }

            // The layout cells are mapped to the current document's table cells for this table
            // reference; with no current document, tags is null.
            var tags = _currentDocumentService.CurrentDocument?.TableCells.GetCellsByCellData(_vm.Reference.ReferenceId, containedCells)
                .Select(c => c.Anchor.Id).ToList();

            // A null list yields an empty string, and no matches yield the same.
            return String.Join(",", tags ?? Enumerable.Empty<string>());
        }

        
        private void HeaderCellMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var s = sender as FrameworkElement;
            if (s != null)
            {
                var taglist = s.Tag as string;
                // An empty tag list leaves the selection unchanged, but the click is still marked
                // handled.
                if (!String.IsNullOrEmpty(taglist))
                    _vm.ChangeSelection(GetCellListFromTagValue(taglist));
            }
            e.Handled = true;
        }

        private List<string> GetCellListFromTagValue(string tag)
        {
            // A tag without commas gives a one-item list, which is how a single data point's id is
            // recognized.
            return new List<string>(tag.Split(','));
        }

        /// <summary>
        /// Builds a quoted, human-readable list. Example: three ids whose names are A, B and C give
        /// "'A', 'B' and 'C'".
        /// </summary>
        private string GetTypedDimensionsListName(ICollection<string> list)
        {
            var sb = new StringBuilder();
            foreach (var item in list)
            {
                // The first and last items are recognized by comparing values with list.First()
                // and list.Last().
                var text = _vm.GetTypedDimensionName(item);
                if (list.First() == item)
                {
                    sb.AppendFormat("'{0}'", text);
                }
                else
                {
                    sb.AppendFormat(list.Last() == item ? " and '{0}'" : ", '{0}'", text);
                }
            }
            return sb.ToString();
        }

        private void SelectionHandler(object o, MouseEventArgs e)
        {
            var start = PerformanceHelper.Start("SelectionHandler() - called.");
            var textBlock = o as TextBlock;
            if (textBlock != null)
            {
                // The Tag holds the data cell's anchor id, set when the text block was created.
                var tag = textBlock.Tag.ToString();
                HandleControlBasedSelection(tag);
            }
            e.Handled = true;
            PerformanceHelper.Stop(start, "");
        }

        private void RightClickHandler(object o, MouseEventArgs e)
        {
            var textBlock = o as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            var tag = textBlock.Tag.ToString();
            // Right-clicking a cell that is already selected keeps the current selection, so a
            // context action applies to the whole selection; otherwise the clicked cell is
            // selected first.
            if (!_vm.SelectedCells.Contains(tag))
            {
                HandleControlBasedSelection(tag);
            }
        }

        private void OnCellPropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Visual == null || _bindingData == null || _vm == null)
            {
                return;
            }

            // Both metadata and value changes refresh only the tooltip; the displayed text already
            // follows Value through its own binding.
            switch (e.PropertyName)
            {
                case "LayerMetadata":
                    ToolTipBindingExpression?.UpdateTarget();
                    return;
                case "Value":
                    ToolTipBindingExpression?.UpdateTarget();
                    break;
            }
        }

        private void HandleControlBasedSelection(string anchorId)
        {
            var start = PerformanceHelper.Start("HandleControlBasedSelection() - called.");
            if (_vm != null)
            {
                var startKeyboard = PerformanceHelper.Start("GetCurrentKeyboardModifierds() - called.");
                var keyset = GetCurrentKeyboardModifiers();
                PerformanceHelper.Stop(startKeyboard, "");

                var cellSet = PerformanceHelper.Start("GetSelectedCellSet() - called.");
                // Selection logic, including how Shift and Ctrl extend it, lives in the view
                // model; this method supplies only the anchor id and the modifier state.
                _vm.GetSelectedCellSet(anchorId, keyset);
                PerformanceHelper.Stop(cellSet, "");
            }
            PerformanceHelper.Stop(start, "");
        }

        private TableControlModifierKeys GetCurrentKeyboardModifiers()
        {
            TableControlModifierKeys keyset = TableControlModifierKeys.None;
            // The non-short-circuit | checks both keys; either Shift key gives block selection.
            if (Keyboard.IsKeyDown(Key.LeftShift) | Keyboard.IsKeyDown(Key.RightShift))
            {
                keyset = TableControlModifierKeys.SelectBlock;
            }


            // Ctrl is tested after Shift, so Shift+Ctrl results in Append.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) | Keyboard.IsKeyDown(Key.RightCtrl))
            {
                keyset = TableControlModifierKeys.Append;
            }
            return keyset;
        }

        private void UnbindEventObjects()
        {
            foreach (var eventBoundObject in _eventBoundObjects)
            {
                var textBlock = eventBoundObject as TextBlock;
                if (textBlock != null)
                {
                    textBlock.MouseLeftButtonDown -= SelectionHandler;
                    textBlock.MouseRightButtonUp -= RightClickHandler;
                    continue;
                }
                // Bound data items are detached from OnCellPropertyChanged here.
                var baseObject = eventBoundObject as TableDataCellItem;
                if (baseObject != null)
                {
                    baseObject.PropertyChanged -= OnCellPropertyChanged;
                    continue;
                }
                // Header panels are detached from the header click handler here.
                var header = eventBoundObject as FrameworkElement;
                if (header != null)
                {
                    header.MouseLeftButtonDown -= SelectionHandler;
                    header.MouseLeftButtonUp -= HeaderCellMouseLeftButtonUp;
                    continue;
                }
            }
            // The list is emptied so a later CreateVisual starts from a clean set.
            _eventBoundObjects.Clear();
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Only taxonomy drag items get a drop cue; other payloads are still accepted as a copy
            // below.
            var payload = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;
            if (payload != null)
            {
                var textBlock = sender as FrameworkElement;
                if ((textBlock != null) && (textBlock.Tag != null))
                {
                    var tag = textBlock.Tag as string;
                    // One anchor id means tagging a single cell; several ids, as on a header, mean
                    // tagging every cell in the header's span.
                    if (GetCellListFromTagValue(tag).Count == 1)
                    {
                        payload.DragCueText = GalveRia.Properties.Resources.TableEditorControlNumericTagCellDragToolTip;
                        payload.DragCueAction = TaxonomyViewDragCueAction.TagTableCell;
                    }
                    else
                    {
                        payload.DragCueText = GalveRia.Properties.Resources.TableEditorControlNumericTagMultipleCellDragToolTip;
                        payload.DragCueAction = TaxonomyViewDragCueAction.TagMultipleTableCells;
                    }
                }
                else
                {
                    payload.DragCueText = string.Empty; //setting this back to empty
                    // NotSet is the signal OnDrop uses to ignore the drop.
                    payload.DragCueAction =  TaxonomyViewDragCueAction.NotSet;
                }
            }

            e.Effects = DragDropEffects.Copy;   // Allow Drop
            e.Handled = true;                   // Don't propagate to outer cells
        }

        private void OnDrop(object sender, DragEventArgs args)
        {
            var textBlock = sender as FrameworkElement;
            if ((textBlock != null) && (textBlock.Tag != null))
            {
                var payload = DragDropPayloadManager.GetDataFromObject(args.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;
                // A drop acts only if OnDragOver chose a cue action for this payload.
                if ((payload != null) && (payload.DragCueAction!= TaxonomyViewDragCueAction.NotSet))
                {
                    var tag = textBlock.Tag as string;
                    if (!String.IsNullOrEmpty(tag))
                    {
                        var list = GetCellListFromTagValue(tag);
                        _vm.PerformDropTag(payload.PrimaryTag, list, payload.UpdateValue);
                    }
                    else
                    {
                        // An element with an empty tag list, such as a header over no data points,
                        // shows the no-drop message instead of tagging.
                        _vm.ShowNoDropMessage();
                    }
                }
            }
            args.Handled = true;
        }
    }
}
