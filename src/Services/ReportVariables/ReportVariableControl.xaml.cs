/*
 * A WPF user control whose code-behind declares dependency properties for combo box and text box
 * column widths, the items, the selected ReportVariable and the text box visibility. It also moves
 * keyboard focus to its text box and closes the combo box drop-down. Focus goes to the text box
 * when the control gets focus, or when the text box becomes enabled while the control is Focusable
 * with ForceCursor set. The drop-down closes after a selection change that picks anything other
 * than a ReportVariableGroup, except on the first selection change after construction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Data;
using Telerik.Windows.Controls;

namespace Services.ReportVariables
{
    public partial class ReportVariableControl
    {
        /// <summary>
        /// Set to true by the constructor and cleared by the first selection change, whichever
        /// branch it takes. This keeps that first selection change from closing the drop-down.
        /// </summary>
        private bool _executeInitial;

        public static readonly DependencyProperty ComboBoxWidthProperty =
            DependencyProperty.Register("ComboBoxWidth", typeof(GridLength), typeof(ReportVariableControl));

        public static readonly DependencyProperty TextBoxWidthProperty =
            DependencyProperty.Register("TextBoxWidth", typeof(GridLength), typeof(ReportVariableControl));

        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register("Items", typeof(ObservableCollection<object>), typeof(ReportVariableControl));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(ReportVariable), typeof(ReportVariableControl));

        /// <summary>
        /// This is the only property here registered with a default (Visible). The others start at
        /// the default value of their type until XAML or a binding sets them.
        /// </summary>
        public static readonly DependencyProperty TextBoxVisibilityProperty =
            DependencyProperty.Register("TextBoxVisibility", typeof(Visibility), typeof(ReportVariableControl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// GridLengthConverter lets XAML set the width as a string such as "Auto", "*" or "120".
        /// </summary>
        [TypeConverter(typeof(GridLengthConverter))]
        public GridLength ComboBoxWidth
        {
            get => (GridLength)GetValue(ComboBoxWidthProperty);
            set => SetValue(ComboBoxWidthProperty, value);
        }

        [TypeConverter(typeof(GridLengthConverter))]
        public GridLength TextBoxWidth
        {
            get => (GridLength)GetValue(TextBoxWidthProperty);
            set => SetValue(TextBoxWidthProperty, value);
        }

        public ObservableCollection<object> Items
        {
            get => (ObservableCollection<object>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public ReportVariable SelectedItem
        {
            get => (ReportVariable)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public Visibility TextBoxVisibility
        {
            get => (Visibility)GetValue(TextBoxVisibilityProperty);
            set => SetValue(TextBoxVisibilityProperty, value);
        }

        public ReportVariableControl()
        {
            InitializeComponent();
            _executeInitial = true;
        }

        private void TextBox1_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // All three conditions must hold. e.NewValue is the boxed new IsEnabled value, so
            // disabling the text box never pulls focus.
            if (ReportVariableControl_UserControl.Focusable &&
                ReportVariableControl_UserControl.ForceCursor &&
                Convert.ToBoolean(e.NewValue))
            {
                System.Windows.Input.Keyboard.Focus(ReportVariableControl_UserControlGrid_TextBox);
            }
        }

        private void RadTreeView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This starts as true, so an event with no added items counts as a leaf selection and
            // can close the drop-down.
            var isLeafSelected = true;
            if (e.AddedItems.Count > 0)
            {
                // The exact type comparison means an instance of a class derived from
                // ReportVariableGroup is treated as a leaf.
                if (e.AddedItems[0].GetType() == typeof(ReportVariableGroup))
                {
                    isLeafSelected = false;
                }
            }

            if (!_executeInitial && isLeafSelected)
            {
                ReportVariableControl_UserControlGrid_RadComboBox.IsOpen = false;
            }

            _executeInitial = false;
        }

        private void ReportVariableControl_UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus is redirected only to an existing, enabled text box; otherwise focus stays
            // where it landed.
            if (ReportVariableControl_UserControlGrid_TextBox is not null
                && ReportVariableControl_UserControlGrid_TextBox.IsEnabled)
            {
                System.Windows.Input.Keyboard.Focus(ReportVariableControl_UserControlGrid_TextBox);
            }
        }
    }
}
