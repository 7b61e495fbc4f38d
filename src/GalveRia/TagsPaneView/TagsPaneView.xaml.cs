/*
 * Code-behind for a WPF pane that holds two Telerik grids, one for tags and one for containers.
 * The view-model constructor gives both grids to the view model and subscribes to two of its
 * events. This lets the view model drive row selection, while the view updates column visibility.
 * Export handling restyles header and footer rows and replaces group footer cell values with
 * joined aggregate results. Preview mouse handlers and a visibility handler cancel any open edit
 * in the containers grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using Controls;
using GalveRia.Properties;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace GalveRia.TagsPaneView
{
    /// <summary>
    ///     Interaction logic for TagsPaneView.xaml
    /// </summary>
    public partial class TagsPaneView
    {
        public TagsPaneView()
        {
            this.InitializeComponent();
        }

        public TagsPaneView(TagsPaneViewModel tagsPaneViewModel)
            : this()
        {
            // DataContext is set first because every handler below reads it back as
            // TagsPaneViewModel and does nothing if the cast fails.
            DataContext = tagsPaneViewModel;
            tagsPaneViewModel.TagsGridView = TagsPaneView_tagsGridView;
            tagsPaneViewModel.ContainerGridView = TagsPaneView_containersGridView;
            tagsPaneViewModel.SelectTheFilteredRows += this.vm_SelectTheFilteredRows;
            tagsPaneViewModel.CurrentDocumentChanged += this.vm_CurrentDocumentChanged;
        }

        private void vm_CurrentDocumentChanged(object sender, EventArgs e)
        {
            var tagsPaneViewModel = this.DataContext as TagsPaneViewModel;

            if (tagsPaneViewModel != null)
            {
                // The significant-decimals column is hidden in DPM mode and shown otherwise, and
                // this is re-evaluated each time the current document changes.
                this.SignificantDecimalsRadNumericUpDownColumn.IsVisible = !tagsPaneViewModel.IsDPMMode;
            }
        }

        private void vm_SelectTheFilteredRows(object sender, EventArgs e)
        {
            // Queued at Background priority, so SelectAll and Focus run after higher-priority
            // dispatcher work such as layout and rendering has finished.
            this.TagsPaneView_tagsGridView.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.TagsPaneView_tagsGridView.SelectAll();
                this.TagsPaneView_tagsGridView.Focus();
            }),
            DispatcherPriority.Background, null);  
        }

        private void TagsPaneView_GridView_ElementExporting(object sender, GridViewElementExportingEventArgs e)
        {
            // Header, footer and group footer rows get font size 20 in bold, but only when the
            // parameters are HTML visual ones; other export formats are left unchanged.
            if (e.Element == ExportElement.HeaderRow || e.Element == ExportElement.FooterRow ||
                e.Element == ExportElement.GroupFooterRow)
            {
                var gridviewHtmlVisualExportParameters = e.VisualParameters as GridViewHtmlVisualExportParameters;
                if (gridviewHtmlVisualExportParameters != null)
                {
                    gridviewHtmlVisualExportParameters.FontSize = 20;
                    gridviewHtmlVisualExportParameters.FontWeight = FontWeights.Bold;
                }
            }
            else if (e.Element == ExportElement.GroupFooterCell)
            {
                // For a group footer cell, the context is the column and the value is the group; a
                // cell's value is replaced only when the column defines aggregate functions.
                var gridviewColumHeader = e.Context as GridViewDataColumn;
                var group = e.Value as Telerik.Windows.Data.QueryableCollectionViewGroup;
                if (gridviewColumHeader != null && group != null &&
                    gridviewColumHeader.AggregateFunctions.Count() > 0)
                {
                    e.Value = this.GetAggregates(group, gridviewColumHeader);
                }
            }
        }

        /// <summary>
        /// For each of the column's aggregate functions in order, adds every group result with the
        /// same function name and a non-null formatted value, then joins them with commas. For
        /// example, Sum and Count results of 12 and 3 give "12,3", and no matches give an empty
        /// string.
        /// </summary>
        private string GetAggregates(Telerik.Windows.Data.QueryableCollectionViewGroup group, GridViewDataColumn column)
        {
            var aggregates = new List<string>();
            foreach (var af in column.AggregateFunctions)
            {
                foreach (var r in group.AggregateResults)
                {
                    if (af.FunctionName == r.FunctionName && r.FormattedValue != null)
                    {
                        aggregates.Add(r.FormattedValue.ToString());
                    }
                }
            }

            return string.Join(",", aggregates.ToArray());
        }

        private void TagsPaneView_containersGridView_IsVisibleChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            var tagsPaneViewModel = this.DataContext as TagsPaneViewModel;
            // Runs on any visibility change but cancels the edit only while the view model reports
            // that the window is closing.
            if (tagsPaneViewModel != null && tagsPaneViewModel.IsWindowClosing())
            {
                this.CancelGridViewEdit();
            }
        }

        private void TagsPaneView_UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var tagsPaneViewModel = this.DataContext as TagsPaneViewModel;
            if (tagsPaneViewModel != null)
            {
                tagsPaneViewModel.RaiseTagsPaneIsLoaded();
            }
        }

        private void CancelGridViewEdit()
        {
            // Only the containers grid is cancelled here; the tags grid's edits are untouched.
            this.TagsPaneView_containersGridView.CancelEdit();
        }

        private void TagsPaneView_ViewModeRadCombobox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview events tunnel before the control handles the click, so the open edit is
            // discarded before the combo box acts.
            this.CancelGridViewEdit();
        }

        private void TagsPaneView_ExportFormatRadComboBox_PreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            this.CancelGridViewEdit();
        }

        private void TagsPaneView_ExportButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CancelGridViewEdit();
        }

        private void RadToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.CancelGridViewEdit();
        }

        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            // The header defaults to the destination-scale text and switches to stated accuracy in
            // DPM mode. It is set only when the TextBlock loads, so a later mode change does not
            // update it.
            string headerText = Properties.Resources.TagsPaneViewContainersGridViewDestinationScaleColumnHeader;
            var tagsPaneViewModel = this.DataContext as TagsPaneViewModel;
            if (tagsPaneViewModel != null && tagsPaneViewModel.IsDPMMode)
            {
                headerText = Properties.Resources.TagsPaneViewContainersGridViewStatedAccuracyColumnHeader;
            }

            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                textBlock.Text = headerText;
            }
        }
    }
}
