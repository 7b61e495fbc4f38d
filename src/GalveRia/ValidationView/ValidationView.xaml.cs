/*
 * Code-behind for the validation grid, which remembers which groups the user expanded or collapsed
 * and applies that again after the view model asks for a rebind. GroupRowIsExpandedChanged records
 * each group's state, and the refresh handler rebinds the grid and then restores the recorded
 * states. Row clicks and Up/Down key presses notify the view model that the selected result
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows;
using Telerik.Windows.Data;

namespace GalveRia.ValidationView
{
    /// <summary>
    ///     Interaction logic for ValidationView.xaml
    /// </summary>
    public partial class ValidationView
    {
        
        /// <summary>
        /// Maps each group the grid has reported to its last expanded state (true means expanded).
        /// </summary>
        private Dictionary<IGroup, bool> groupsCollection = new Dictionary<IGroup, bool>();

        public ValidationView()
        {
            InitializeComponent();
        }

        public ValidationView(ValidationViewModel validationViewModel)
            : this()
        {

            // set view model as data context for control
            DataContext = validationViewModel;

            // The grid is rebound whenever the view model raises this event.
            validationViewModel.RefreshGridView += vm_RefreshGridView;
        }

        private void vm_RefreshGridView(object sender, EventArgs e)
        {
            if (ValidationView_RadGridView != null)
            {
                ValidationView_RadGridView.Rebind();
            }
            if(ValidationView_RadGridView.GroupCount > 0)
            {
                ExpandCollapseGroups();
            }
            else
            {
                // With no grouping left, the saved states are cleared so that stale groups are not
                // reapplied later.
                groupsCollection.Clear();
            }
        }

        private void ExpandCollapseGroups()
        {
            // Iterates over a copy, because expanding or collapsing a group can fire the
            // expanded-changed handler, which writes to the dictionary during the loop.
            foreach (var groupItem in new List<KeyValuePair<IGroup, bool>>(groupsCollection))
            {
                if (groupItem.Value)
                {
                    ValidationView_RadGridView.ExpandGroup(groupItem.Key);
                }
                else
                {
                    ValidationView_RadGridView.CollapseGroup(groupItem.Key);
                }
            }
        }
        private void ValidationView_RadGridView_GroupRowIsExpandedChanged(object sender, GroupRowEventArgs e)
        {
            if (!this.groupsCollection.ContainsKey(e.Row.Group))
            {
                // The first report for a group adds it, and later reports overwrite its state.
                this.groupsCollection.Add(e.Row.Group, e.Row.IsExpanded);
            }
            else
            {
                this.groupsCollection[e.Row.Group] = e.Row.IsExpanded;
            }
        }
        private void RowSelectionClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is GridViewRow)
            {
                (this.DataContext as ValidationViewModel).SelectedResultChanged();
                // Marking the event handled stops further handlers from processing this click.
                e.Handled = true;
            }
        }

        private void RowKeySelectionClick(object sender, KeyEventArgs e)
        {
            if (sender is GridViewRow)
            {
                // Only arrow Up and Down count as selection moves; other keys are left for the
                // grid to handle.
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    (this.DataContext as ValidationViewModel).SelectedResultChanged();
                    e.Handled = true;
                }
            }
        }

        

    }
}
