// Stands in for Telerik UI for WPF (not served by any registry here): the basic controls of
// Telerik.Windows.Controls that the parts' XAML and code use, as plain WPF controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs() { }
        public RadRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows;

    public class RadButton : Button
    {
    }

    public class RadPathButton : RadButton
    {
        /// <summary>
        /// This stub only stores PathGeometry and draws nothing from it, because the button keeps
        /// the plain Button look. Telerik's RadPathButton shows the geometry as the button's icon.
        /// </summary>
        public static readonly DependencyProperty PathGeometryProperty =
            DependencyProperty.Register("PathGeometry", typeof(Geometry), typeof(RadPathButton));

        public Geometry PathGeometry
        {
            get { return (Geometry)GetValue(PathGeometryProperty); }
            set { SetValue(PathGeometryProperty, value); }
        }
    }

    public class RadToggleButton : ToggleButton
    {
    }

    public class RadRadioButton : RadioButton
    {
    }

    /// <summary>A button that opens its DropDownContent in a popup below it.</summary>
    public class RadDropDownButton : RadButton
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register("DropDownContent", typeof(object), typeof(RadDropDownButton));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(RadDropDownButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly RoutedEvent DropDownOpenedEvent =
            EventManager.RegisterRoutedEvent("DropDownOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDropDownButton));

        public static readonly RoutedEvent DropDownClosedEvent =
            EventManager.RegisterRoutedEvent("DropDownClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDropDownButton));

        private Popup _popup;

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public event RoutedEventHandler DropDownOpened
        {
            add { AddHandler(DropDownOpenedEvent, value); }
            remove { RemoveHandler(DropDownOpenedEvent, value); }
        }

        public event RoutedEventHandler DropDownClosed
        {
            add { AddHandler(DropDownClosedEvent, value); }
            remove { RemoveHandler(DropDownClosedEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            IsOpen = !IsOpen;
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (RadDropDownButton)d;
            var open = (bool)e.NewValue;
            if (button._popup == null)
            {
                button._popup = new Popup { PlacementTarget = button, Placement = PlacementMode.Bottom, StaysOpen = false };
                button._popup.Closed += (s, a) => button.IsOpen = false;
            }
            if (open)
            {
                // One presenter for the button's life: the content keeps its single visual parent when opened again.
                if (!(button._popup.Child is ContentPresenter presenter))
                {
                    button._popup.Child = presenter = new ContentPresenter();
                }
                presenter.Content = button.DropDownContent;
            }
            button._popup.IsOpen = open;
            button.RaiseEvent(new RoutedEventArgs(open ? DropDownOpenedEvent : DropDownClosedEvent, button));
        }
    }

    /// <summary>
    /// Any click on this stub's split button toggles the drop-down, since it is only a
    /// RadDropDownButton. Telerik's RadSplitButton has a separate action part, which raises Click,
    /// and an arrow part, which opens the drop-down.
    /// </summary>
    public class RadSplitButton : RadDropDownButton
    {
    }

    /// <summary>A combo box whose drop-down holds its items in a grid inside the border
    /// PART_ResizeBorder, which derived controls add their own rows to: the items sit in its
    /// second row, so an element added to the first row shows above them.</summary>
    public class RadComboBox : ComboBox
    {
        /// <summary>
        /// The template built below never shows EmptyText, so an empty selection box stays blank in
        /// this stub. Telerik's RadComboBox shows this text while nothing is selected.
        /// </summary>
        public static readonly DependencyProperty EmptyTextProperty =
            DependencyProperty.Register("EmptyText", typeof(string), typeof(RadComboBox));

        static RadComboBox()
        {
            var selection = new FrameworkElementFactory(typeof(ContentPresenter));
            selection.SetBinding(ContentPresenter.ContentProperty, TemplateBinding(SelectionBoxItemProperty));
            selection.SetBinding(ContentPresenter.ContentTemplateProperty, TemplateBinding(SelectionBoxItemTemplateProperty));
            // DisplayMemberPath reaches the selection box through ItemTemplateSelector.
            selection.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, TemplateBinding(ItemTemplateSelectorProperty));
            var toggle = new FrameworkElementFactory(typeof(ToggleButton));
            toggle.SetBinding(ToggleButton.IsCheckedProperty, TemplateBinding(IsDropDownOpenProperty, System.Windows.Data.BindingMode.TwoWay));
            toggle.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
            toggle.AppendChild(selection);
            var text = new FrameworkElementFactory(typeof(TextBox), "PART_EditableTextBox");
            text.SetBinding(UIElement.VisibilityProperty, TemplateBinding(IsEditableProperty, converter: new BooleanToVisibilityConverter()));
            var items = new FrameworkElementFactory(typeof(ScrollViewer));
            items.SetValue(Grid.RowProperty, 1);
            items.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            var grid = new FrameworkElementFactory(typeof(DropDownGrid));
            grid.AppendChild(items);
            var border = new FrameworkElementFactory(typeof(Border), "PART_ResizeBorder");
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetValue(FrameworkElement.MaxHeightProperty, 300.0);
            border.AppendChild(grid);
            var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            // The combo box closes its drop-down itself on a click outside; a popup that closed
            // itself would leave IsDropDownOpen set.
            popup.SetBinding(Popup.IsOpenProperty, TemplateBinding(IsDropDownOpenProperty, System.Windows.Data.BindingMode.TwoWay));
            popup.SetBinding(FrameworkElement.MinWidthProperty, TemplateBinding(ActualWidthProperty));
            popup.AppendChild(border);
            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(toggle);
            root.AppendChild(text);
            root.AppendChild(popup);
            TemplateProperty.OverrideMetadata(typeof(RadComboBox), new FrameworkPropertyMetadata(new ControlTemplate(typeof(RadComboBox)) { VisualTree = root }));
            // Its own style key, so that ComboBox's theme style doesn't replace this template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadComboBox), new FrameworkPropertyMetadata(typeof(RadComboBox)));
        }

        private static System.Windows.Data.Binding TemplateBinding(DependencyProperty property,
            System.Windows.Data.BindingMode mode = System.Windows.Data.BindingMode.OneWay, System.Windows.Data.IValueConverter converter = null)
        {
            return new System.Windows.Data.Binding(property.Name)
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent, Mode = mode, Converter = converter
            };
        }

        public string EmptyText
        {
            get { return (string)GetValue(EmptyTextProperty); }
            set { SetValue(EmptyTextProperty, value); }
        }

        /// <summary>The drop-down's grid: a free first row, and the items in the second.</summary>
        public sealed class DropDownGrid : Grid
        {
            public DropDownGrid()
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                RowDefinitions.Add(new RowDefinition());
            }
        }
    }

    public class RadListBox : ListBox
    {
        public RadListBox()
        {
            SelectionHelper = new ListBoxSelectionHelper(this);
        }

        public ListBoxSelectionHelper SelectionHelper { get; }

        protected override DependencyObject GetContainerForItemOverride() => new RadListBoxItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadListBoxItem;
    }

    public class ListBoxSelectionHelper
    {
        private readonly ListBox _listBox;

        public ListBoxSelectionHelper(ListBox listBox)
        {
            _listBox = listBox;
        }

        public void ClearSelection() => _listBox.UnselectAll();

        public void SelectAll() => _listBox.SelectAll();

        public void SelectItems(IEnumerable items)
        {
            foreach (var item in items) _listBox.SelectedItems.Add(item);
        }
    }

    public class Label : System.Windows.Controls.Label
    {
    }

    public class RadListBoxItem : ListBoxItem
    {
    }

    public class RadWatermarkTextBox : TextBox
    {
        /// <summary>
        /// Nothing in this stub shows WatermarkContent, so an empty box stays blank. Telerik's
        /// RadWatermarkTextBox shows it while the box is empty.
        /// </summary>
        public static readonly DependencyProperty WatermarkContentProperty =
            DependencyProperty.Register("WatermarkContent", typeof(object), typeof(RadWatermarkTextBox));

        public object WatermarkContent
        {
            get { return GetValue(WatermarkContentProperty); }
            set { SetValue(WatermarkContentProperty, value); }
        }
    }

    /// <summary>Holds the watermark set on a text box.</summary>
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached("Watermark", typeof(object), typeof(TextBoxHelper));

        public static object GetWatermark(DependencyObject element) => element.GetValue(WatermarkProperty);

        public static void SetWatermark(DependencyObject element, object value) => element.SetValue(WatermarkProperty, value);
    }

    /// <summary>Holds the property path that text search uses on an items control.</summary>
    public static class TextSearch
    {
        /// <summary>
        /// Nothing in this stub reads the path. Telerik's combo box uses it to choose which item
        /// property typed text is matched against.
        /// </summary>
        public static readonly DependencyProperty TextPathProperty =
            DependencyProperty.RegisterAttached("TextPath", typeof(string), typeof(TextSearch));

        public static string GetTextPath(DependencyObject element) => (string)element.GetValue(TextPathProperty);

        public static void SetTextPath(DependencyObject element, string value) => element.SetValue(TextPathProperty, value);
    }

    public class HierarchicalDataTemplate : System.Windows.HierarchicalDataTemplate
    {
    }

    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false, OnBusyChanged));

        /// <summary>
        /// BusyContent, DisplayAfter, IsIndeterminate and ProgressValue are only stored here, and
        /// IsBusy acts at once. Telerik's RadBusyIndicator covers the content with an indicator
        /// showing BusyContent once IsBusy has stayed set for DisplayAfter.
        /// </summary>
        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(RadBusyIndicator));

        public static readonly DependencyProperty DisplayAfterProperty =
            DependencyProperty.Register("DisplayAfter", typeof(TimeSpan), typeof(RadBusyIndicator), new PropertyMetadata(TimeSpan.FromMilliseconds(100)));

        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(true));

        public static readonly DependencyProperty ProgressValueProperty =
            DependencyProperty.Register("ProgressValue", typeof(double), typeof(RadBusyIndicator));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        public TimeSpan DisplayAfter
        {
            get { return (TimeSpan)GetValue(DisplayAfterProperty); }
            set { SetValue(DisplayAfterProperty, value); }
        }

        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }

        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        // While busy the content takes no input and shows the wait cursor.
        private static void OnBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (RadBusyIndicator)d;
            var busy = (bool)e.NewValue;
            indicator.IsHitTestVisible = !busy;
            indicator.Cursor = busy ? Cursors.Wait : null;
        }
    }

    /// <summary>The numeric range that RadNumericUpDown edits; Value is empty when nothing is entered.</summary>
    public abstract class RadRangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(RadRangeBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RadRangeBase), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RadRangeBase), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(RadRangeBase), new PropertyMetadata(1d));

        public static readonly DependencyProperty LargeChangeProperty =
            DependencyProperty.Register("LargeChange", typeof(double), typeof(RadRangeBase), new PropertyMetadata(10d));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public double LargeChange
        {
            get { return (double)GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var range = (RadRangeBase)d;
            var number = (double?)value;
            if (number == null) return null;
            return Math.Max(range.Minimum, Math.Min(range.Maximum, number.Value));
        }
    }

    /// <summary>
    /// This stub has no template, so it draws no text box or spin buttons, and SmallChange,
    /// LargeChange, IsEditable and NumberDecimalDigits are only stored. Telerik's RadNumericUpDown
    /// lets the user type and step Value with them.
    /// </summary>
    public class RadNumericUpDown : RadRangeBase
    {
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(RadNumericUpDown), new PropertyMetadata(true));

        public static readonly DependencyProperty NumberDecimalDigitsProperty =
            DependencyProperty.Register("NumberDecimalDigits", typeof(int), typeof(RadNumericUpDown), new PropertyMetadata(-1));

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public int NumberDecimalDigits
        {
            get { return (int)GetValue(NumberDecimalDigitsProperty); }
            set { SetValue(NumberDecimalDigitsProperty, value); }
        }
    }

    public class ParseDateTimeEventArgs : EventArgs
    {
        public ParseDateTimeEventArgs(string textToParse)
        {
            TextToParse = textToParse;
        }

        public string TextToParse { get; }
        public DateTime? Result { get; set; }
        public bool IsParsingSuccessful { get; set; }
    }

    /// <summary>A date picker whose SelectedValue follows SelectedDate and whose typed text goes
    /// through ParseDateTimeValue.</summary>
    public class RadDatePicker : DatePicker
    {
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(DateTime?), typeof(RadDatePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedValueChanged));

        public static readonly DependencyProperty DateTimeTextProperty =
            DependencyProperty.Register("DateTimeText", typeof(string), typeof(RadDatePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty CurrentDateTimeTextProperty =
            DependencyProperty.Register("CurrentDateTimeText", typeof(string), typeof(RadDatePicker));

        /// <summary>
        /// This stub only stores the watermark and shows nothing in the empty date box, unlike
        /// Telerik's picker.
        /// </summary>
        public static readonly DependencyProperty DateTimeWatermarkContentProperty =
            DependencyProperty.Register("DateTimeWatermarkContent", typeof(object), typeof(RadDatePicker));

        public RadDatePicker()
        {
            SelectedDateChanged += (s, e) => SelectedValue = SelectedDate;
            AddHandler(TextBox.TextChangedEvent, new TextChangedEventHandler((s, e) => CurrentDateTimeText = (e.OriginalSource as TextBox)?.Text));
            DateValidationError += OnDateValidationError;
        }

        /// <summary>
        /// This stub raises the event only for text that the WPF DatePicker has already failed to
        /// read, through DateValidationError, and it never reads ParseExact. Telerik's
        /// RadDatePicker offers each text it parses to this event, so there a handler can also
        /// change how readable text is read.
        /// </summary>
        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;

        /// <summary>Dates typed in must match the culture's short date pattern exactly.</summary>
        public bool ParseExact { get; set; }

        /// <summary>The text typed in the box, before it is read as a date.</summary>
        public string CurrentDateTimeText
        {
            get { return (string)GetValue(CurrentDateTimeTextProperty); }
            set { SetValue(CurrentDateTimeTextProperty, value); }
        }

        public DateTime? SelectedValue
        {
            get { return (DateTime?)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public string DateTimeText
        {
            get { return (string)GetValue(DateTimeTextProperty); }
            set { SetValue(DateTimeTextProperty, value); }
        }

        public object DateTimeWatermarkContent
        {
            get { return GetValue(DateTimeWatermarkContentProperty); }
            set { SetValue(DateTimeWatermarkContentProperty, value); }
        }

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (RadDatePicker)d;
            picker.SelectedDate = (DateTime?)e.NewValue;
            picker.DateTimeText = picker.SelectedDate?.ToShortDateString();
        }

        // Text the picker cannot read itself is offered to ParseDateTimeValue's handlers.
        private void OnDateValidationError(object sender, DatePickerDateValidationErrorEventArgs e)
        {
            var args = new ParseDateTimeEventArgs(e.Text);
            ParseDateTimeValue?.Invoke(this, args);
            if (args.IsParsingSuccessful)
            {
                SelectedValue = args.Result;
                e.ThrowException = false;
            }
        }
    }

    /// <summary>
    /// This stub has no template, so it draws nothing and only holds SelectedColor. Telerik's
    /// RadColorEditor shows a palette and value editors to pick the color.
    /// </summary>
    public class RadColorEditor : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(RadColorEditor),
                new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }

    public class RadToolBar : ToolBar
    {
    }

    public class RadMenuItem : MenuItem
    {
        /// <summary>
        /// This stub only stores the template, so the item shows no icon from it. Telerik's
        /// RadMenuItem draws its icon with IconTemplate.
        /// </summary>
        public static readonly DependencyProperty IconTemplateProperty =
            DependencyProperty.Register("IconTemplate", typeof(DataTemplate), typeof(RadMenuItem));

        public DataTemplate IconTemplate
        {
            get { return (DataTemplate)GetValue(IconTemplateProperty); }
            set { SetValue(IconTemplateProperty, value); }
        }

        /// <summary>
        /// This stub only stores the flag, so the item is still drawn and clicked as a normal
        /// entry. Telerik's RadMenuItem turns into a separator line when it is set.
        /// </summary>
        public static readonly DependencyProperty IsSeparatorProperty =
            DependencyProperty.Register("IsSeparator", typeof(bool), typeof(RadMenuItem));

        public bool IsSeparator
        {
            get { return (bool)GetValue(IsSeparatorProperty); }
            set { SetValue(IsSeparatorProperty, value); }
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadMenuItem;
    }

    /// <summary>A context menu that is attached through RadContextMenu.ContextMenu, raises ItemClick
    /// for its items and remembers the element it was opened over.</summary>
    public class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu),
                new PropertyMetadata(null, OnContextMenuChanged));

        public static readonly RoutedEvent ItemClickEvent =
            EventManager.RegisterRoutedEvent("ItemClick", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadContextMenu));

        private DependencyObject _clickedElement;

        public RadContextMenu()
        {
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnMenuItemClick));
        }

        public event RadRoutedEventHandler ItemClick
        {
            add { AddHandler(ItemClickEvent, value); }
            remove { RemoveHandler(ItemClickEvent, value); }
        }

        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);

        /// <summary>The element of type T under the mouse when the menu opened, or its nearest parent of that type.</summary>
        public T GetClickedElement<T>() where T : FrameworkElement
        {
            for (var element = _clickedElement; element != null; element = VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element))
            {
                if (element is T found) return found;
            }
            return null;
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadMenuItem;

        protected override void OnOpened(RoutedEventArgs e)
        {
            _clickedElement = Mouse.DirectlyOver as DependencyObject ?? PlacementTarget;
            base.OnOpened(e);
        }

        private void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (e is RadRoutedEventArgs) return;
            RaiseEvent(new RadRoutedEventArgs(ItemClickEvent, e.OriginalSource));
        }

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                element.ContextMenu = (ContextMenu)e.NewValue;
            }
        }
    }

    public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
    {
        public RadSelectionChangedEventArgs(RoutedEvent routedEvent, IList removedItems, IList addedItems)
            : base(routedEvent, removedItems, addedItems)
        {
        }
    }

    public delegate void RadSelectionChangedEventHandler(object sender, RadSelectionChangedEventArgs e);

    /// <summary>A tab control that asks PreviewSelectionChanged first; a handler that sets Handled keeps the old tab.
    /// Its SelectionChanged tells of its own tabs only: a selection inside a tab's content stops at it.</summary>
    public class RadTabControl : TabControl
    {
        static RadTabControl()
        {
            EventManager.RegisterClassHandler(typeof(RadTabControl), SelectionChangedEvent,
                new SelectionChangedEventHandler((s, e) => e.Handled |= e.OriginalSource != s));
        }

        public static readonly RoutedEvent PreviewSelectionChangedEvent =
            EventManager.RegisterRoutedEvent("PreviewSelectionChanged", RoutingStrategy.Tunnel, typeof(RadSelectionChangedEventHandler), typeof(RadTabControl));

        private bool _reverting;

        public event RadSelectionChangedEventHandler PreviewSelectionChanged
        {
            add { AddHandler(PreviewSelectionChangedEvent, value); }
            remove { RemoveHandler(PreviewSelectionChangedEvent, value); }
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadTabItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadTabItem;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (_reverting) return;
            var preview = new RadSelectionChangedEventArgs(PreviewSelectionChangedEvent, e.RemovedItems, e.AddedItems);
            RaiseEvent(preview);
            if (preview.Handled && e.RemovedItems.Count > 0)
            {
                _reverting = true;
                SelectedItem = e.RemovedItems[0];
                _reverting = false;
                return;
            }
            base.OnSelectionChanged(e);
        }
    }

    public class RadTabItem : TabItem
    {
    }

    /// <summary>Holds the expression text and the item it is written over.</summary>
    public partial class RadExpressionEditor : Control
    {
        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(object), typeof(RadExpressionEditor));

        public static readonly DependencyProperty ExpressionTextProperty =
            DependencyProperty.Register("ExpressionText", typeof(string), typeof(RadExpressionEditor),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object Item
        {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        public string ExpressionText
        {
            get { return (string)GetValue(ExpressionTextProperty); }
            set { SetValue(ExpressionTextProperty, value); }
        }
    }

    public class WindowPreviewClosedEventArgs : EventArgs
    {
        public bool? Cancel { get; set; }
        public bool? DialogResult { get; set; }
    }

    /// <summary>What RadWindow.Alert, Confirm and Prompt show.</summary>
    public class DialogParameters
    {
        public object Content { get; set; }
        public object Header { get; set; }
        public ContentControl Owner { get; set; }
        public WindowStartupLocation DialogStartupLocation { get; set; }
        public object OkButtonContent { get; set; }
        public object CancelButtonContent { get; set; }
    }

    /// <summary>A window: Header is its title, PreviewClosed can cancel closing.</summary>
    public class RadWindow : Window
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(RadWindow), new PropertyMetadata(null, OnHeaderChanged));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public event EventHandler<WindowPreviewClosedEventArgs> PreviewClosed;

        public static void Alert(DialogParameters parameters)
        {
            var window = new RadWindow
            {
                Header = parameters.Header,
                WindowStartupLocation = parameters.DialogStartupLocation,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = parameters.Owner as Window
            };
            var ok = new Button { Content = parameters.OkButtonContent ?? "OK", IsDefault = true, IsCancel = true, MinWidth = 75, Margin = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) => window.DialogResult = true;
            var panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(new ContentPresenter { Content = parameters.Content });
            window.Content = panel;
            window.ShowDialog();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var args = new WindowPreviewClosedEventArgs { DialogResult = DialogResult };
            PreviewClosed?.Invoke(this, args);
            if (args.Cancel == true) e.Cancel = true;
            base.OnClosing(e);
        }

        private static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Window)d).Title = e.NewValue?.ToString();
        }
    }

    /// <summary>Routes the Execute/CanExecute of an ICommand to delegates.</summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public DelegateCommand(Action<object> execute) : this(execute, null) { }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);

        public void InvalidateCanExecute() => CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>Walks the visual tree.</summary>
    public static class ChildrenOfTypeExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(element);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T match) yield return match;
                foreach (var descendant in child.ChildrenOfType<T>()) yield return descendant;
            }
        }

        public static T FindChildByType<T>(this DependencyObject element) where T : DependencyObject => element.ChildrenOfType<T>().FirstOrDefault();

        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject => element.GetParents().OfType<T>().FirstOrDefault();

        public static T GetVisualParent<T>(this DependencyObject element) where T : DependencyObject => element.ParentOfType<T>();

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject element)
        {
            for (var parent = GetParent(element); parent != null; parent = GetParent(parent))
            {
                yield return parent;
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual || element is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
    }
}
