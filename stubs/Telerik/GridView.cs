// Stands in for Telerik UI for WPF (not served by any registry here): RadGridView, its columns,
// rows, cells, descriptors and event arguments, as a plain items control that holds its columns,
// selection and descriptors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Imitates Telerik's grid on a WPF DataGrid that RadGridView builds in its template. The
    /// grid's columns are turned into DataGrid columns only once the template is applied, and again
    /// whenever Columns changes. Edits reach the item only after CellValidating and RowValidating
    /// pass. SelectedItem, SelectedItems and the DataGrid's selection are kept in step under one
    /// guard flag. Column filters narrow the items through the collection view's filter. Export
    /// writes the visible columns of each item as CSV, tab-separated text or an HTML table.
    /// </summary>
    public enum ExportFormat
    {
        Html,
        ExcelML,
        Csv,
        Text
    }

    public enum GridViewLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }

    public struct GridViewLength
    {
        public GridViewLength(double value) : this(value, GridViewLengthUnitType.Pixel) { }

        public GridViewLength(double value, GridViewLengthUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }
        public GridViewLengthUnitType UnitType { get; }

        public static GridViewLength Auto => new GridViewLength(1, GridViewLengthUnitType.Auto);

        public static implicit operator GridViewLength(double value) => new GridViewLength(value);
    }

    /// <summary>Reads "Auto", "*", "2*" and plain numbers, as XAML writes column widths.</summary>
    public class GridViewLengthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var text = (value as string)?.Trim();
            if (text == null) return base.ConvertFrom(context, culture, value);
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase)) return GridViewLength.Auto;
            if (string.Equals(text, "SizeToCells", StringComparison.OrdinalIgnoreCase)) return new GridViewLength(1, GridViewLengthUnitType.SizeToCells);
            if (string.Equals(text, "SizeToHeader", StringComparison.OrdinalIgnoreCase)) return new GridViewLength(1, GridViewLengthUnitType.SizeToHeader);
            if (text.EndsWith("*"))
            {
                var factor = text.Length == 1 ? 1 : double.Parse(text.Substring(0, text.Length - 1), System.Globalization.CultureInfo.InvariantCulture);
                return new GridViewLength(factor, GridViewLengthUnitType.Star);
            }
            return new GridViewLength(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class GridViewColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(GridViewColumn));

        public static readonly DependencyProperty UniqueNameProperty =
            DependencyProperty.Register("UniqueName", typeof(string), typeof(GridViewColumn));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(GridViewColumn));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(GridViewLength), typeof(GridViewColumn), new PropertyMetadata(GridViewLength.Auto));

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GridViewColumn));

        public static readonly DependencyProperty CellEditTemplateProperty =
            DependencyProperty.Register("CellEditTemplate", typeof(DataTemplate), typeof(GridViewColumn));

        public static readonly DependencyProperty CellStyleProperty =
            DependencyProperty.Register("CellStyle", typeof(Style), typeof(GridViewColumn));

        public static readonly DependencyProperty IsSortableProperty =
            DependencyProperty.Register("IsSortable", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public static readonly DependencyProperty IsFilterableProperty =
            DependencyProperty.Register("IsFilterable", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public static readonly DependencyProperty IsGroupableProperty =
            DependencyProperty.Register("IsGroupable", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string UniqueName
        {
            get { return (string)GetValue(UniqueNameProperty); }
            set { SetValue(UniqueNameProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        [TypeConverter(typeof(GridViewLengthConverter))]
        public GridViewLength Width
        {
            get { return (GridViewLength)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }

        public DataTemplate CellEditTemplate
        {
            get { return (DataTemplate)GetValue(CellEditTemplateProperty); }
            set { SetValue(CellEditTemplateProperty, value); }
        }

        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }

        public bool IsSortable
        {
            get { return (bool)GetValue(IsSortableProperty); }
            set { SetValue(IsSortableProperty, value); }
        }

        public bool IsFilterable
        {
            get { return (bool)GetValue(IsFilterableProperty); }
            set { SetValue(IsFilterableProperty, value); }
        }

        public bool IsGroupable
        {
            get { return (bool)GetValue(IsGroupableProperty); }
            set { SetValue(IsGroupableProperty, value); }
        }

        public static readonly DependencyProperty IsResizableProperty =
            DependencyProperty.Register("IsResizable", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        public static readonly DependencyProperty CellStyleSelectorProperty =
            DependencyProperty.Register("CellStyleSelector", typeof(StyleSelector), typeof(GridViewColumn));

        public bool IsResizable
        {
            get { return (bool)GetValue(IsResizableProperty); }
            set { SetValue(IsResizableProperty, value); }
        }

        public StyleSelector CellStyleSelector
        {
            get { return (StyleSelector)GetValue(CellStyleSelectorProperty); }
            set { SetValue(CellStyleSelectorProperty, value); }
        }

        public Type DataType { get; set; }
        public Type FilterMemberType { get; set; }
        public string FilterMemberPath { get; set; }
        public string SortMemberPath { get; set; }
        public string GroupMemberPath { get; set; }
        public int DisplayIndex { get; set; }
        /// <summary>
        /// For Auto, Star and the size-to modes this gives NaN in this stub, whereas Telerik gives
        /// the width the column was actually rendered at.
        /// </summary>
        public double ActualWidth => Width.UnitType == GridViewLengthUnitType.Pixel ? Width.Value : double.NaN;
        public AggregateFunctionCollection AggregateFunctions { get; } = new AggregateFunctionCollection();

        public RadGridView DataControl { get; internal set; }

        /// <summary>The filter this column puts on its grid: FieldFilter.Filter1 and Filter2 on the column's member.</summary>
        public ColumnFilterDescriptor ColumnFilterDescriptor => _columnFilterDescriptor ?? (_columnFilterDescriptor = new ColumnFilterDescriptor(this));

        private ColumnFilterDescriptor _columnFilterDescriptor;

        public void ClearFilters()
        {
            if (_columnFilterDescriptor == null) return;
            _columnFilterDescriptor.Clear();
            DataControl?.FilterDescriptors.Remove(_columnFilterDescriptor);
        }

        /// <summary>The text this column shows for an item.</summary>
        public virtual object GetValueForItem(object item) => null;

        public virtual void CopyPropertiesFrom(GridViewColumn source)
        {
            Header = source.Header;
            UniqueName = source.UniqueName;
            IsVisible = source.IsVisible;
            IsReadOnly = source.IsReadOnly;
            Width = source.Width;
            CellTemplate = source.CellTemplate;
            CellEditTemplate = source.CellEditTemplate;
            CellStyle = source.CellStyle;
            DataType = source.DataType;
            if (this is GridViewBoundColumnBase bound && source is GridViewBoundColumnBase from) bound.DataMemberBinding = from.DataMemberBinding;
        }

        public Style EditorStyle { get; set; }

        /// <summary>Writes the editor's value to the item and gives the errors that follow; a plain column has none.</summary>
        public virtual IList<string> UpdateSourceWithEditorValue(GridViewCell gridViewCell) => new List<string>();

        public virtual object GetNewValueFromEditor(object editor) =>
            editor is CheckBox checkBox ? (object)checkBox.IsChecked : (editor as TextBox)?.Text;

        /// <summary>Readies the editor and gives the value from before the edit, which cancelling restores.</summary>
        protected virtual object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs) =>
            PrepareCellForEditBase(editingElement, editingEventArgs);

        protected object PrepareCellForEditBase(FrameworkElement editingElement, RoutedEventArgs editingEventArgs) =>
            GetValueForItem(editingElement?.DataContext);

        public virtual FrameworkElement CreateCellElement(GridViewCell cell, object dataItem) =>
            new TextBlock { Text = Convert.ToString(GetValueForItem(dataItem)) };

        public virtual FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem) =>
            new TextBox { Text = Convert.ToString(GetValueForItem(dataItem)) };
    }

    /// <summary>The filter a column puts on its grid: up to two conditions on the column's member.</summary>
    public class ColumnFilterDescriptor : DescriptorBase, IFilterDescriptor
    {
        private int _suspended;

        public ColumnFilterDescriptor(GridViewColumn column)
        {
            Column = column;
            FieldFilter = new FieldFilterDescriptor();
        }

        public GridViewColumn Column { get; }
        public FieldFilterDescriptor FieldFilter { get; }
        public bool IsActive => FieldFilter.Filter1.IsActive || FieldFilter.Filter2.IsActive;

        public void SuspendNotifications() => _suspended++;

        /// <summary>Ends a batch of changes: an active filter goes on the grid, which filters again.</summary>
        public void ResumeNotifications()
        {
            if (_suspended > 0 && --_suspended > 0) return;
            var grid = Column.DataControl;
            if (grid == null) return;
            if (IsActive && !grid.FilterDescriptors.Contains(this)) grid.FilterDescriptors.Add(this);
            else if (!IsActive) grid.FilterDescriptors.Remove(this);
            grid.ApplyFilters();
        }

        public void Clear()
        {
            FieldFilter.Filter1.Clear();
            FieldFilter.Filter2.Clear();
        }

        public bool SatisfiesFilter(object item)
        {
            var value = Column.GetValueForItem(item);
            var first = !FieldFilter.Filter1.IsActive || FieldFilter.Filter1.Compare(value);
            var second = !FieldFilter.Filter2.IsActive || FieldFilter.Filter2.Compare(value);
            return FieldFilter.LogicalOperator == FilterCompositionLogicalOperator.And ? first && second : first || second;
        }
    }

    public class FieldFilterDescriptor
    {
        public OperatorValueFilterDescriptor Filter1 { get; } = new OperatorValueFilterDescriptor();
        public OperatorValueFilterDescriptor Filter2 { get; } = new OperatorValueFilterDescriptor();
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
    }

    public class OperatorValueFilterDescriptor : FilterDescriptor
    {
        private bool _set;

        public bool IsActive => _set;

        public new FilterOperator Operator
        {
            get { return base.Operator; }
            set { base.Operator = value; _set = true; }
        }

        public void Clear()
        {
            _set = false;
            Value = null;
        }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        private Binding _dataMemberBinding;

        public Binding DataMemberBinding
        {
            get { return _dataMemberBinding; }
            set { _dataMemberBinding = value; }
        }

        public string DataFormatString { get; set; }

        /// <summary>The editor's property that carries the bound value.</summary>
        public DependencyProperty BindingTarget { get; set; }

        /// <summary>The value at DataMemberBinding's path on the item.</summary>
        public override object GetValueForItem(object item)
        {
            var path = _dataMemberBinding?.Path?.Path;
            if (item == null || string.IsNullOrEmpty(path) || path == ".") return item;
            object value = item;
            foreach (var part in path.Split('.'))
            {
                if (value == null) return null;
                var property = TypeDescriptor.GetProperties(value)[part];
                value = property?.GetValue(value);
            }
            return value;
        }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }

    public class GridViewCheckBoxColumn : GridViewBoundColumnBase
    {
        public bool AutoSelectOnEdit { get; set; }

        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem) => CreateCellElementBase(cell, dataItem);

        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            var checkBox = CreateCellElementBase(cell, dataItem);
            checkBox.Style = EditorStyle;
            return checkBox;
        }

        protected FrameworkElement CreateCellElementBase(GridViewCell cell, object dataItem) =>
            new CheckBox { IsChecked = GetValueForItem(dataItem) as bool? };
    }

    public class GridViewComboBoxColumn : GridViewBoundColumnBase
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GridViewComboBoxColumn));

        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(GridViewComboBoxColumn));

        public static readonly DependencyProperty SelectedValueMemberPathProperty =
            DependencyProperty.Register("SelectedValueMemberPath", typeof(string), typeof(GridViewComboBoxColumn));

        public Binding ItemsSourceBinding { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public string SelectedValueMemberPath
        {
            get { return (string)GetValue(SelectedValueMemberPathProperty); }
            set { SetValue(SelectedValueMemberPathProperty, value); }
        }
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);
    }

    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
        public SelectionChangeEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    public class GridViewCellEditEndedEventArgs : RadRoutedEventArgs
    {
        public GridViewCell Cell { get; set; }
        public GridViewEditAction EditAction { get; set; }
        public object NewData { get; set; }
        public object OldData { get; set; }
        public FrameworkElement EditingElement { get; set; }
    }

    public class GridViewCellValidatingEventArgs : CancelRoutedEventArgs
    {
        private GridViewRowItem _row;

        public GridViewCell Cell { get; set; }
        public GridViewRowItem Row { get => _row ?? Cell?.ParentRow; set => _row = value; }
        public object NewValue { get; set; }
        public object OldValue { get; set; }
        public bool IsValid { get; set; } = true;
        public object ErrorMessage { get; set; }
        public FrameworkElement EditingElement { get; set; }
    }

    public class GridViewRowValidatingEventArgs : CancelRoutedEventArgs
    {
        public GridViewRowItem Row { get; set; }
        public bool IsValid { get; set; } = true;
        public IDictionary<string, object> OldValues { get; } = new Dictionary<string, object>();
        public IList<GridViewCellValidationResult> ValidationResults { get; } = new List<GridViewCellValidationResult>();
        public GridViewEditOperationType EditOperationType { get; set; }
    }

    public class GridViewRowEditEndedEventArgs : RadRoutedEventArgs
    {
        public GridViewRowItem Row { get; set; }
        public IList<GridViewCellValidationResult> UserDefinedErrors { get; } = new List<GridViewCellValidationResult>();
        public GridViewEditAction EditAction { get; set; }
        public GridViewEditOperationType EditOperationType { get; set; }
        public object NewData { get; set; }
    }

    public class GridViewAddingNewEventArgs : CancelRoutedEventArgs
    {
        public object NewObject { get; set; }
    }

    public class GridViewDeletingEventArgs : CancelRoutedEventArgs
    {
        public GridViewDeletingEventArgs(IEnumerable<object> items)
        {
            Items = items;
        }

        public IEnumerable<object> Items { get; }
    }

    public class GridViewSelectedCellsChangedEventArgs : EventArgs
    {
        public IList<GridViewCellInfo> AddedCells { get; } = new List<GridViewCellInfo>();
        public IList<GridViewCellInfo> RemovedCells { get; } = new List<GridViewCellInfo>();
    }

    public class GridViewCellInfo
    {
        public GridViewCellInfo(object item, GridViewColumn column)
        {
            Item = item;
            Column = column;
        }

        public object Item { get; }
        public GridViewColumn Column { get; }
    }

    public class GridViewDistinctValuesLoadingEventArgs : EventArgs
    {
        public GridViewDistinctValuesLoadingEventArgs(GridViewColumn column)
        {
            Column = column;
        }

        public GridViewColumn Column { get; }
        public IEnumerable ItemsSource { get; set; }
    }

    public class GridViewElementExportingEventArgs : EventArgs
    {
        public ExportElement Element { get; set; }
        public object Value { get; set; }
        public object Context { get; set; }
        public bool Cancel { get; set; }
        public ExportFormat Format { get; set; }
        public object VisualParameters { get; set; }
    }

    public enum ExportElement
    {
        Table,
        HeaderRow,
        HeaderCell,
        Row,
        Cell,
        FooterRow,
        FooterCell,
        GroupHeaderRow,
        GroupHeaderCell,
        GroupFooterRow,
        GroupFooterCell,
        GroupIndentCell
    }

    public class GridViewHtmlVisualExportParameters
    {
        public System.Windows.Media.Color? Background { get; set; }
        public System.Windows.Media.Color? Foreground { get; set; }
        public System.Windows.Media.FontFamily FontFamily { get; set; }
        public double? FontSize { get; set; }
        public FontWeight? FontWeight { get; set; }
        public TextAlignment? TextAlignment { get; set; }
        public VerticalAlignment? VerticalAlignment { get; set; }
        public double? Width { get; set; }
        public double? Height { get; set; }
    }

    public class GridViewExportOptions
    {
        public ExportFormat Format { get; set; }
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowColumnFooters { get; set; }
        public bool ShowGroupFooters { get; set; }
        public string Culture { get; set; }
        public bool ExportDefaultStyles { get; set; }
        public IEnumerable Items { get; set; }
    }

    public class GridViewDocumentExportOptions
    {
        public bool ShowColumnHeaders { get; set; } = true;
        public bool ShowColumnFooters { get; set; }
        public bool ShowGroupFooters { get; set; }
        public bool ExportDefaultStyles { get; set; }
        public bool AutoFitColumnsWidth { get; set; }
        public IEnumerable Items { get; set; }
    }

    public class CancelRoutedEventArgs : RadRoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>Holds the theme set on a control.</summary>
    public static class StyleManager
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(StyleManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static Theme ApplicationTheme { get; set; }

        public static Theme GetTheme(DependencyObject element) => (Theme)element.GetValue(ThemeProperty);

        public static void SetTheme(DependencyObject element, Theme value) => element.SetValue(ThemeProperty, value);
    }

    public class Theme
    {
    }

    /// <summary>A grid of items shown row by row through a WPF DataGrid built from its columns: it
    /// holds its columns, selection and sort, group and filter descriptors, and writes its rows out
    /// as CSV, HTML or text. Its Items are Telerik's collection, so XAML content goes to its columns.</summary>
    [System.Windows.Markup.ContentProperty("Columns")]
    public class RadGridView : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(RadGridView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register("CurrentItem", typeof(object), typeof(RadGridView));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(RadGridView), new PropertyMetadata(SelectionMode.Single));

        public static readonly DependencyProperty AutoGenerateColumnsProperty =
            DependencyProperty.Register("AutoGenerateColumns", typeof(bool), typeof(RadGridView), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowGroupPanelProperty =
            DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(RadGridView), new PropertyMetadata(true));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RadGridView));

        public static readonly DependencyProperty CanUserInsertRowsProperty =
            DependencyProperty.Register("CanUserInsertRows", typeof(bool), typeof(RadGridView));

        public static readonly DependencyProperty CanUserDeleteRowsProperty =
            DependencyProperty.Register("CanUserDeleteRows", typeof(bool), typeof(RadGridView));

        public static readonly DependencyProperty RowIndicatorVisibilityProperty =
            DependencyProperty.Register("RowIndicatorVisibility", typeof(Visibility), typeof(RadGridView));

        public static readonly DependencyProperty RowStyleProperty =
            DependencyProperty.Register("RowStyle", typeof(Style), typeof(RadGridView));

        public static readonly DependencyProperty GroupHeaderTemplateProperty =
            DependencyProperty.Register("GroupHeaderTemplate", typeof(DataTemplate), typeof(RadGridView));

        public static readonly DependencyProperty IsFilteringAllowedProperty =
            DependencyProperty.Register("IsFilteringAllowed", typeof(bool), typeof(RadGridView), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowColumnHeadersProperty =
            DependencyProperty.Register("ShowColumnHeaders", typeof(bool), typeof(RadGridView), new PropertyMetadata(true));

        private readonly ObservableCollection<object> _selectedItems = new ObservableCollection<object>();
        private bool _syncingSelection;

        private DataGrid _dataGrid;

        static RadGridView()
        {
            TemplateProperty.OverrideMetadata(typeof(RadGridView), new FrameworkPropertyMetadata(
                new ControlTemplate(typeof(RadGridView)) { VisualTree = new FrameworkElementFactory(typeof(DataGrid), "PART_DataGrid") }));
        }

        public RadGridView()
        {
            Columns = new GridViewColumnCollection();
            Columns.CollectionChanged += (s, e) =>
            {
                foreach (var column in Columns) column.DataControl = this;
                BuildGridColumns();
            };
            SortDescriptors = new SortDescriptorCollection();
            GroupDescriptors = new GroupDescriptorCollection();
            FilterDescriptors = new FilterDescriptorCollection();
            FilterDescriptors.CollectionChanged += (s, e) => ApplyFilters();
            _selectedItems.CollectionChanged += OnSelectedItemsChanged;
            // In this stub DataLoaded is raised only when the control is loaded, whereas Telerik
            // raises it each time the grid's data is loaded again, for example after sorting,
            // filtering or rebinding.
            Loaded += (s, e) => DataLoaded?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;
        public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;
        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;
        public event EventHandler<GridViewRowValidatingEventArgs> RowValidating;
        public event EventHandler<GridViewRowEditEndedEventArgs> RowEditEnded;
        /// <summary>
        /// AddingNewDataItem, Deleting, RowLoaded, RowUnloaded, GroupRowIsExpandedChanged,
        /// SelectedCellsChanged and DistinctValuesLoading are never raised in this stub, whereas
        /// Telerik raises them as rows are added, deleted, realised or grouped, as cells are
        /// selected and as a filter list is filled.
        /// </summary>
        public event EventHandler<GridViewAddingNewEventArgs> AddingNewDataItem;
        public event EventHandler<GridViewDeletingEventArgs> Deleting;
        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<RowUnloadedEventArgs> RowUnloaded;
        public event EventHandler<GroupRowEventArgs> GroupRowIsExpandedChanged;
        public event EventHandler DataLoaded;
        public event EventHandler<GridViewElementExportingEventArgs> ElementExporting;
        public event EventHandler<GridViewSelectedCellsChangedEventArgs> SelectedCellsChanged;
        public event EventHandler<GridViewDistinctValuesLoadingEventArgs> DistinctValuesLoading;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewColumnCollection Columns { get; }

        /// <summary>
        /// This stub stores sort and group descriptors but never applies them, so adding one
        /// neither sorts nor groups the rows, unlike Telerik, where these collections drive the
        /// grid's sorting and grouping.
        /// </summary>
        public SortDescriptorCollection SortDescriptors { get; }
        public GroupDescriptorCollection GroupDescriptors { get; }
        public FilterDescriptorCollection FilterDescriptors { get; }

        public ObservableCollection<object> SelectedItems => _selectedItems;

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public bool AutoGenerateColumns
        {
            get { return (bool)GetValue(AutoGenerateColumnsProperty); }
            set { SetValue(AutoGenerateColumnsProperty, value); }
        }

        public bool ShowGroupPanel
        {
            get { return (bool)GetValue(ShowGroupPanelProperty); }
            set { SetValue(ShowGroupPanelProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool CanUserInsertRows
        {
            get { return (bool)GetValue(CanUserInsertRowsProperty); }
            set { SetValue(CanUserInsertRowsProperty, value); }
        }

        public bool CanUserDeleteRows
        {
            get { return (bool)GetValue(CanUserDeleteRowsProperty); }
            set { SetValue(CanUserDeleteRowsProperty, value); }
        }

        public Visibility RowIndicatorVisibility
        {
            get { return (Visibility)GetValue(RowIndicatorVisibilityProperty); }
            set { SetValue(RowIndicatorVisibilityProperty, value); }
        }

        public Style RowStyle
        {
            get { return (Style)GetValue(RowStyleProperty); }
            set { SetValue(RowStyleProperty, value); }
        }

        public DataTemplate GroupHeaderTemplate
        {
            get { return (DataTemplate)GetValue(GroupHeaderTemplateProperty); }
            set { SetValue(GroupHeaderTemplateProperty, value); }
        }

        public bool IsFilteringAllowed
        {
            get { return (bool)GetValue(IsFilteringAllowedProperty); }
            set { SetValue(IsFilteringAllowedProperty, value); }
        }

        public bool ShowColumnHeaders
        {
            get { return (bool)GetValue(ShowColumnHeadersProperty); }
            set { SetValue(ShowColumnHeadersProperty, value); }
        }

        public GridViewRow RowInEditMode { get; private set; }

        private DataItemCollection _dataItems;

        /// <summary>The items the grid shows, as Telerik's collection over the WPF one.</summary>
        public new DataItemCollection Items => _dataItems ??= new DataItemCollection(base.Items);

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _dataGrid = GetTemplateChild("PART_DataGrid") as DataGrid;
            if (_dataGrid == null) return;
            // Only these settings reach the DataGrid, and only once, when the template is applied.
            // ShowGroupPanel, ShowColumnHeaders, IsFilteringAllowed and GroupHeaderTemplate have
            // no effect in this stub, and later changes to IsReadOnly or SelectionMode are not
            // carried over, whereas Telerik's grid honours them at any time.
            _dataGrid.ItemsSource = ItemsSource;
            _dataGrid.IsReadOnly = IsReadOnly;
            _dataGrid.CanUserAddRows = CanUserInsertRows;
            _dataGrid.CanUserDeleteRows = CanUserDeleteRows;
            _dataGrid.SelectionMode = SelectionMode == SelectionMode.Single ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
            _dataGrid.HeadersVisibility = RowIndicatorVisibility == Visibility.Visible ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
            _dataGrid.RowStyle = RowStyle;
            _dataGrid.SelectedItem = SelectedItem;
            _dataGrid.SelectionChanged += (s, e) =>
            {
                if (_syncingSelection) return;
                _syncingSelection = true;
                foreach (var item in e.RemovedItems) _selectedItems.Remove(item);
                foreach (var item in e.AddedItems) if (!_selectedItems.Contains(item)) _selectedItems.Add(item);
                SelectedItem = _dataGrid.SelectedItem;
                _syncingSelection = false;
                SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(e.RemovedItems.Cast<object>().ToList(), e.AddedItems.Cast<object>().ToList()));
            };
            // CellEditEnding comes before the edit reaches the item: a committed value is validated
            // there (an invalid one keeps the cell editing, its message as the editor's tip);
            // CellEditEnded is raised after.
            _dataGrid.CellEditEnding += (s, e) =>
            {
                _columnShownBy.TryGetValue(e.Column, out var column);
                var cell = new GridViewCell { Column = column, DataContext = e.Row.Item };
                if (e.EditAction == DataGridEditAction.Commit && column != null)
                {
                    var editor = e.EditingElement as Control ?? e.EditingElement.ChildrenOfType<Control>().FirstOrDefault(c => c is TextBox || c is ComboBox || c is CheckBox);
                    var validating = new GridViewCellValidatingEventArgs
                    {
                        Cell = cell,
                        Row = new GridViewRow { DataContext = e.Row.Item, Item = e.Row.Item },
                        OldValue = column.GetValueForItem(e.Row.Item),
                        NewValue = editor is TextBox box ? box.Text : editor is ComboBox choice ? choice.SelectedItem : (editor as CheckBox)?.IsChecked,
                        EditingElement = e.EditingElement
                    };
                    CellValidating?.Invoke(this, validating);
                    e.EditingElement.ToolTip = validating.IsValid ? null : validating.ErrorMessage;
                    if (validating.Cancel || !validating.IsValid)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                var ended = new GridViewCellEditEndedEventArgs
                {
                    Cell = cell,
                    EditAction = e.EditAction == DataGridEditAction.Commit ? GridViewEditAction.Commit : GridViewEditAction.Cancel,
                    EditingElement = e.EditingElement
                };
                Dispatcher.BeginInvoke(new Action(() => CellEditEnded?.Invoke(this, ended)));
            };
            // A committed row is validated before it ends; an invalid one stays editing, its messages as the row's tip.
            _dataGrid.RowEditEnding += (s, e) =>
            {
                if (e.EditAction != DataGridEditAction.Commit) return;
                var validating = new GridViewRowValidatingEventArgs { Row = new GridViewRow { DataContext = e.Row.Item, Item = e.Row.Item } };
                RowValidating?.Invoke(this, validating);
                e.Row.ToolTip = validating.IsValid ? null : string.Join(Environment.NewLine, validating.ValidationResults.Select(r => r.ErrorMessage));
                e.Cancel = !validating.IsValid || validating.Cancel;
            };
            BuildGridColumns();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // A source changed off the UI thread (the Excel connection editor saves on a worker)
            // reaches the grid through WPF's collection synchronisation instead of throwing.
            if (newValue is INotifyCollectionChanged) BindingOperations.EnableCollectionSynchronization(newValue, newValue);
            base.OnItemsSourceChanged(oldValue, newValue);
            if (_dataGrid != null) _dataGrid.ItemsSource = newValue;
        }

        private readonly Dictionary<DataGridColumn, GridViewColumn> _columnShownBy = new Dictionary<DataGridColumn, GridViewColumn>();

        // The DataGrid shows a column for each visible column: its binding, or its cell templates
        // (a bound column with only an edit template shows its binding's text); a combo box column
        // edits through a combo box of the row's or the column's items.
        private void BuildGridColumns()
        {
            if (_dataGrid == null) return;
            _dataGrid.Columns.Clear();
            _columnShownBy.Clear();
            _dataGrid.AutoGenerateColumns = AutoGenerateColumns && Columns.Count == 0;
            foreach (var column in Columns.Where(c => c.IsVisible))
            {
                var binding = (column as GridViewBoundColumnBase)?.DataMemberBinding;
                DataGridColumn shown;
                if (column is GridViewComboBoxColumn combo && binding != null)
                {
                    var choice = new FrameworkElementFactory(typeof(ComboBox));
                    if (combo.ItemsSourceBinding != null) choice.SetBinding(ItemsControl.ItemsSourceProperty, combo.ItemsSourceBinding);
                    else choice.SetValue(ItemsControl.ItemsSourceProperty, combo.ItemsSource);
                    choice.SetValue(ItemsControl.DisplayMemberPathProperty, combo.DisplayMemberPath);
                    choice.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, binding);
                    var text = string.IsNullOrEmpty(combo.DisplayMemberPath) ? binding
                        : new Binding(string.IsNullOrEmpty(binding.Path?.Path) ? combo.DisplayMemberPath : binding.Path.Path + "." + combo.DisplayMemberPath);
                    shown = new DataGridTemplateColumn { CellTemplate = TextTemplate(text), CellEditingTemplate = new DataTemplate { VisualTree = choice } };
                }
                else if (column.CellTemplate != null || column.CellEditTemplate != null || binding == null)
                {
                    shown = new DataGridTemplateColumn { CellTemplate = column.CellTemplate ?? (binding != null ? TextTemplate(binding) : null), CellEditingTemplate = column.CellEditTemplate };
                }
                else if (column is GridViewCheckBoxColumn)
                {
                    shown = new DataGridCheckBoxColumn { Binding = binding };
                }
                else
                {
                    shown = new DataGridTextColumn { Binding = binding };
                }
                shown.Header = column.Header;
                shown.IsReadOnly = column.IsReadOnly || IsReadOnly;
                shown.CellStyle = column.CellStyle;
                if (column.Width.UnitType == GridViewLengthUnitType.Pixel) shown.Width = column.Width.Value;
                else if (column.Width.UnitType == GridViewLengthUnitType.Star) shown.Width = new DataGridLength(column.Width.Value, DataGridLengthUnitType.Star);
                _dataGrid.Columns.Add(shown);
                _columnShownBy[shown] = column;
            }
        }

        private static DataTemplate TextTemplate(BindingBase binding)
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, binding);
            return new DataTemplate { VisualTree = text };
        }

        public GridViewCell CurrentCell { get; set; }

        public GridViewCellInfo CurrentCellInfo { get; set; }

        public int GroupCount => base.Items.Groups?.Count ?? 0;

        /// <summary>The column's distinct values over the items (over those passing the filters when filtered), at most maximumCount.</summary>
        public IEnumerable<object> GetDistinctValues(GridViewColumn column, bool filter, int? maximumCount)
        {
            var items = filter ? Items.Cast<object>() : (ItemsSource ?? Items).Cast<object>();
            var values = items.Select(column.GetValueForItem).Distinct();
            return (maximumCount.HasValue ? values.Take(maximumCount.Value) : values).ToList();
        }

        public IEnumerable<object> GetDistinctValues(GridViewColumn column, bool filter) => GetDistinctValues(column, filter, null);

        public void SelectAll()
        {
            foreach (var item in Items) if (!_selectedItems.Contains(item)) _selectedItems.Add(item);
        }

        public void UnselectAll() => _selectedItems.Clear();

        /// <summary>Adds the items to the selection.</summary>
        public void Select(IEnumerable<object> items)
        {
            foreach (var item in items) if (!_selectedItems.Contains(item)) _selectedItems.Add(item);
        }

        public void ScrollIndexIntoView(int index)
        {
            if (index >= 0 && index < base.Items.Count) ScrollIntoView(base.Items[index]);
        }

        /// <summary>Brings the row into view; the column plays no part, since the grid scrolls rows only.</summary>
        public void ScrollIndexIntoView(int index, GridViewColumn column) => ScrollIndexIntoView(index);

        public void BringIndexIntoView(int index) => ScrollIndexIntoView(index);

        /// <summary>
        /// In this stub, expanding and collapsing a group only records it in a set, and no rows are
        /// hidden or shown, unlike Telerik, which collapses the group's rows on screen.
        /// </summary>
        public void ExpandGroup(IGroup group) => _collapsedGroups.Remove(group);

        public void CollapseGroup(IGroup group) => _collapsedGroups.Add(group);

        public bool IsExpanded(IGroup group) => !_collapsedGroups.Contains(group);

        private readonly HashSet<IGroup> _collapsedGroups = new HashSet<IGroup>();

        /// <summary>Shows only the items that pass every filter descriptor.</summary>
        internal void ApplyFilters()
        {
            base.Items.Filter = FilterDescriptors.Count == 0 ? null : (Predicate<object>)(item => FilterDescriptors.All(d => d.SatisfiesFilter(item)));
        }

        /// <summary>Writes the rows as a spreadsheet that Excel opens (SpreadsheetML).</summary>
        public void ExportToXlsx(Stream stream, GridViewDocumentExportOptions options)
        {
            var writer = new StreamWriter(stream, Encoding.UTF8);
            WriteRows(writer, ExportFormat.ExcelML, options.ShowColumnHeaders, options.Items ?? Items);
            writer.Flush();
        }

        /// <summary>
        /// This stub only reports whether the grid is editable and does not put any cell into edit
        /// mode, unlike Telerik, which opens the current cell's editor.
        /// </summary>
        public bool BeginEdit() => !IsReadOnly;

        /// <summary>
        /// This stub only clears RowInEditMode and always reports success. Telerik's CommitEdit
        /// writes the edited values through and validates them first, and it can return false.
        /// </summary>
        public bool CommitEdit()
        {
            RowInEditMode = null;
            return true;
        }

        public bool CancelEdit()
        {
            RowInEditMode = null;
            return true;
        }

        public void Rebind() => base.Items.Refresh();

        public IDisposable DeferRefresh() => base.Items.DeferRefresh();

        public void ScrollIntoView(object item)
        {
            (ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement)?.BringIntoView();
        }

        public void Export(Stream stream, GridViewExportOptions options)
        {
            var writer = new StreamWriter(stream, options.Encoding ?? Encoding.UTF8);
            WriteRows(writer, options.Format, options.ShowColumnHeaders, options.Items ?? Items);
            writer.Flush();
        }

        /// <summary>
        /// The export runs on the UI thread through the dispatcher, after the caller returns,
        /// rather than in the background as Telerik's ExportAsync does. The stream is disposed and
        /// the callback is run even if the export throws.
        /// </summary>
        public void ExportAsync(Stream stream, Action callback, GridViewExportOptions options, bool shouldDisposeStream)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    Export(stream, options);
                }
                finally
                {
                    if (shouldDisposeStream) stream.Dispose();
                    callback?.Invoke();
                }
            }));
        }

        private void WriteRows(TextWriter writer, ExportFormat format, bool headers, IEnumerable items)
        {
            var columns = Columns.Where(c => c.IsVisible).ToList();
            // ExcelML is written as the same HTML table as Html in this stub, whereas Telerik
            // writes Excel's XML spreadsheet format for it.
            if (format == ExportFormat.Html || format == ExportFormat.ExcelML) writer.Write("<table>");
            if (headers)
            {
                WriteRow(writer, format, columns.Select(c => ExportValue(ExportElement.HeaderCell, c.Header is TextBlock t ? t.Text : c.Header, c, format)), true);
            }
            foreach (var item in items)
            {
                WriteRow(writer, format, columns.Select(c => ExportValue(ExportElement.Cell, c.GetValueForItem(item), c, format)), false);
            }
            if (format == ExportFormat.Html || format == ExportFormat.ExcelML) writer.Write("</table>");
        }

        private object ExportValue(ExportElement element, object value, GridViewColumn column, ExportFormat format)
        {
            var args = new GridViewElementExportingEventArgs { Element = element, Value = value, Context = column, Format = format };
            ElementExporting?.Invoke(this, args);
            return args.Cancel ? null : args.Value;
        }

        private static void WriteRow(TextWriter writer, ExportFormat format, IEnumerable<object> values, bool header)
        {
            var texts = values.Select(v => Convert.ToString(v) ?? string.Empty);
            switch (format)
            {
                case ExportFormat.Csv:
                    writer.WriteLine(string.Join(",", texts.Select(t => "\"" + t.Replace("\"", "\"\"") + "\"")));
                    break;
                case ExportFormat.Text:
                    writer.WriteLine(string.Join("\t", texts));
                    break;
                default:
                    var tag = header ? "th" : "td";
                    writer.Write("<tr>" + string.Concat(texts.Select(t => "<" + tag + ">" + System.Net.WebUtility.HtmlEncode(t) + "</" + tag + ">")) + "</tr>");
                    break;
            }
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (RadGridView)d;
            if (grid._syncingSelection) return;
            grid._syncingSelection = true;
            grid._selectedItems.Clear();
            if (e.NewValue != null) grid._selectedItems.Add(e.NewValue);
            if (grid._dataGrid != null) grid._dataGrid.SelectedItem = e.NewValue;
            grid._syncingSelection = false;
            grid.SelectionChanged?.Invoke(grid, new SelectionChangeEventArgs(
                e.OldValue == null ? new object[0] : new[] { e.OldValue },
                e.NewValue == null ? new object[0] : new[] { e.NewValue }));
        }

        private void OnSelectedItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_syncingSelection) return;
            _syncingSelection = true;
            var old = SelectedItem;
            SelectedItem = _selectedItems.FirstOrDefault();
            _syncingSelection = false;
            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(
                e.OldItems?.Cast<object>().ToList() ?? new List<object>(),
                e.NewItems?.Cast<object>().ToList() ?? new List<object>()));
        }
    }

    /// <summary>A grid whose rows hold child rows; shown here as a plain grid of the top rows.</summary>
    public class RadTreeListView : RadGridView
    {
        /// <summary>
        /// Both hierarchy methods have empty bodies in this stub, while Telerik expands or
        /// collapses every row that has child rows.
        /// </summary>
        public void ExpandAllHierarchyItems() { }

        public void CollapseAllHierarchyItems() { }
    }

}

namespace Telerik.Windows.Controls
{
    public abstract class RadRowItem : Control
    {
        public object Item { get; set; }
        public bool IsSelected { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public enum GridViewEditAction
    {
        Cancel,
        Commit
    }

    public enum GridViewEditOperationType
    {
        None,
        Edit,
        Insert
    }

    public class GridViewCellValidationResult
    {
        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
    }

    public abstract class GridViewCellBase : ContentControl
    {
        public GridViewColumn Column { get; set; }
    }

    public class GridViewCell : GridViewCellBase
    {
        public object Value { get; set; }
        public object DataContextItem => DataContext;
        public GridViewRow ParentRow => this.ParentOfType<GridViewRow>();
        public GridViewBoundColumnBase DataColumn => Column as GridViewBoundColumnBase;
        public bool IsInEditMode { get; set; }
        public bool IsSelected { get; set; }
        public bool IsCurrent { get; set; }
        private bool _hasValidationErrors;
        public bool HasValidationErrors
        {
            get => _hasValidationErrors || Validation.GetHasError(this);
            set => _hasValidationErrors = value;
        }

        public FrameworkElement GetEditingElement() => IsInEditMode ? Content as FrameworkElement : null;

        /// <summary>
        /// In this stub the cell only sets its flag and builds no editor, so GetEditingElement
        /// gives whatever Content already holds.
        /// </summary>
        public bool BeginEdit()
        {
            IsInEditMode = true;
            return true;
        }

        public bool CommitEdit()
        {
            IsInEditMode = false;
            return true;
        }

        public bool CancelEdit()
        {
            IsInEditMode = false;
            return true;
        }
    }

    public class GridViewHeaderCell : GridViewCellBase
    {
    }

    public abstract class GridViewRowItem : RadRowItem
    {
        public RadGridView GridViewDataControl => this.ParentOfType<RadGridView>();
        public IEnumerable<GridViewCellBase> Cells => this.ChildrenOfType<GridViewCellBase>();
    }

    public class GridViewRow : GridViewRowItem
    {
        public bool IsExpanded { get; set; }
    }

    public class GridViewHeaderRow : GridViewRowItem
    {
    }

    public class GridViewFooterRow : GridViewRowItem
    {
    }

    public class GridViewGroupRow : GridViewRowItem
    {
        public IGroup Group { get; set; }
        public bool IsExpanded { get; set; }
    }

    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(GridViewRowItem row, object dataElement)
        {
            Row = row;
            DataElement = dataElement;
        }

        public GridViewRowItem Row { get; }
        public object DataElement { get; }
        public RadGridView GridViewDataControl => Row?.GridViewDataControl;
    }

    public class RowUnloadedEventArgs : EventArgs
    {
        public RowUnloadedEventArgs(GridViewRowItem row)
        {
            Row = row;
        }

        public GridViewRowItem Row { get; }
    }

    public class GroupRowEventArgs : RadRoutedEventArgs
    {
        public GroupRowEventArgs(GridViewGroupRow row)
        {
            Row = row;
        }

        public GridViewGroupRow Row { get; }
    }

    public class ColumnSortDescriptor : SortDescriptorBase
    {
        public GridViewColumn Column { get; set; }
    }

    public class ColumnGroupDescriptor : GroupDescriptorBase
    {
        public GridViewColumn Column { get; set; }
    }
}
