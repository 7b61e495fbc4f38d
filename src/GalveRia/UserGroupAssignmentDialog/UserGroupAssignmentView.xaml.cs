/*
 * Connects the user and group assignment view to its view model whenever its DataContext changes.
 * The view model receives this view's list box, whose selected items its delete command reads. It
 * also gets a handler for its focus request, which selects all the entry text and moves keyboard
 * focus there so the next entry replaces it.
 */
using Unity;
using System.Windows.Controls;
using Common.ViewModelInfrastructure;
using System;
using System.Windows.Input;
using System.ComponentModel.Design;
using System.Windows;
using Telerik.Windows.Controls;
using Common.Extensions;

namespace GalveRia.UserGroupAssignmentDialog
{
    /// <summary>
    /// Interaction logic for UserGroupAssignmentView.xaml
    /// </summary>
    public partial class UserGroupAssignmentView : UserControl
    {
        public UserGroupAssignmentView()
        {
            InitializeComponent();
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewmodel = this.DataContext as UserGroupAssignmentViewModel;
            // Other DataContext values are ignored.
            if (viewmodel != null)
            {
                viewmodel.RadUserGroupsListBox = this.UserGroupsListBox;
                viewmodel.FocusUserTextBox += vm_FocusUserTextBox;           
            }

        }

        /// <summary>
        /// Select the text in the Add user textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void vm_FocusUserTextBox(object sender, EventArgs e)
        {
            UserGroupTextBox.SelectAll();
            Keyboard.Focus(UserGroupTextBox);
        }    
    }
}
