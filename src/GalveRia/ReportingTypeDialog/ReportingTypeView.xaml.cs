/*
 * Code-behind for the reporting-type view. Mouse gestures run the data context's edit or add
 * command and then move keyboard focus into the matching name text box, so the user can type
 * straight away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalveRia.ReportingTypeDialog
{

    /// <summary>
    /// Interaction logic for ReportingTypeView.xaml
    /// </summary>
    public partial class ReportingTypeView : UserControl
    {
        public ReportingTypeView()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Runs EditCommand before focusing, so the edit text box is active when it receives focus.
        /// SelectAll lets typing replace the existing name.
        /// </summary>
        private void MoveFocusOnClickEdit(object sender, MouseButtonEventArgs e)
        {
            var dataContext = DataContext as ReportingTypeViewModel;
            dataContext.EditCommand.Execute(null);
            Keyboard.Focus(ReportingTypeView_NameTextBox);
            ReportingTypeView_NameTextBox.SelectAll();
        }

        /// <summary>
        /// The add box is only focused, with no text selected, unlike the edit path.
        /// </summary>
        private void MoveFocusOnClickAdd(object sender, MouseButtonEventArgs e)
        {
            var dataContext = DataContext as ReportingTypeViewModel;
            dataContext.AddCommand.Execute(null);
            Keyboard.Focus(ReportingTypeView_NameTextBoxAdd);
        }

        /// <summary>
        /// Double-clicking a list row starts an edit exactly like MoveFocusOnClickEdit.
        /// </summary>
        private void RadListBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataContext = DataContext as ReportingTypeViewModel;
            dataContext.EditCommand.Execute(null);
            Keyboard.Focus(ReportingTypeView_NameTextBox);
            ReportingTypeView_NameTextBox.SelectAll();
        }
        #endregion // Event Handlers



  
    }

}
