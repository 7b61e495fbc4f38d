using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace GalveRia.PeriodContext
{
    /// <summary>
    /// Interaction logic for PeriodContextView.xaml
    /// </summary>
    public partial class PeriodContextView : UserControl
    {
        public PeriodContextView()
        {
            InitializeComponent();
        }

        private void Button_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            var pcViewModel = DataContext as PeriodContextViewModel;

            // Only Escape is handled; every other key passes through untouched.
            if (e.Key != Key.Escape)
                return;

            // This handler sits on the whole UserControl as a tunneling PreviewKeyUp, so Escape
            // from any child control lands here. Edit mode takes priority; otherwise the pending
            // add is cancelled.
            if (pcViewModel.InEditMode)
            {
                pcViewModel.CancelEditCommand.Execute(null);
            }
            else
            {
                pcViewModel.CancelAddCommand.Execute(null);
            }
        }

        private void Button_PreviewMouseLeftButtonUpAdd(object sender, MouseButtonEventArgs e)
        {
            var pcViewModel = DataContext as PeriodContextViewModel;

            if (pcViewModel.AddCommand.CanExecute(null))
            {
                pcViewModel.AddCommand.Execute(null);
            }

            // Focus moves to the Add name box even when AddCommand could not execute, so the caret
            // always lands in that field after the click.
            Keyboard.Focus(PeriodContextView_AddGrpBx_Name_TextBox);

        }

        private void Button_PreviewMouseLeftButtonUpEdit(object sender, MouseButtonEventArgs e)
        {
            var pcViewModel = DataContext as PeriodContextViewModel;

            if (pcViewModel.EditCommand.CanExecute(null))
            {
                pcViewModel.EditCommand.Execute(null);
            }

            // Focus goes to the edit name box whether or not EditCommand ran.
            Keyboard.Focus(PeriodContextView_EditGpBox_Name_TextBox);
            // Selecting the whole name lets the user overwrite it by typing straight away.
            PeriodContextView_EditGpBox_Name_TextBox.SelectAll();
        }

        /// <summary>
        /// Double-clicking the grid does the same as pressing the Edit button.
        /// </summary>
        private void PeriodContextView_PeriodsGroupBox_RadGridView_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var pcViewModel = DataContext as PeriodContextViewModel;

            // CanExecute is checked first so that a double-click while editing is not allowed does
            // not run the command.
            if (pcViewModel.EditCommand.CanExecute(null))
            {
                pcViewModel.EditCommand.Execute(null);
            }

            Keyboard.Focus(PeriodContextView_EditGpBox_Name_TextBox);
            PeriodContextView_EditGpBox_Name_TextBox.SelectAll();
        }

        /// <summary>
        /// Handles the ParseDateTimeValue event of the PeriodContextView_EditGpBox_StartDate_RadDatePicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ParseDateTimeEventArgs"/> instance containing the event data.</param>
        private void PeriodContextView_EditGpBox_StartDate_RadDatePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            // With no event data there is no parse result to report, so nothing is raised.
            if (args == null)
                return;

            var vm = DataContext as PeriodContextViewModel;

            // A failed parse leaves Result empty, so this passes the default DateTime; the success
            // flag tells the view model to ignore that value rather than store it as a date.
            vm?.RaiseEditStartDateChanged(args.IsParsingSuccessful, args.Result.GetValueOrDefault());
        }

        /// <summary>
        /// Handles the ParseDateTimeValue event of the PeriodContextView_EditGpBox_EndDate_RadDatePicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ParseDateTimeEventArgs"/> instance containing the event data.</param>
        private void PeriodContextView_EditGpBox_EndDate_RadDatePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            if (args == null)
                return;

            var vm = DataContext as PeriodContextViewModel;

            // The same pattern as the start date, for the end-date picker in the edit box.
            vm?.RaiseEditEndDateChanged(args.IsParsingSuccessful, args.Result.GetValueOrDefault());
        }

        /// <summary>
        /// Handles the ParseDateTimeValue event of the PeriodContextView_AddGrpBx_StartDate_RadDatePicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ParseDateTimeEventArgs"/> instance containing the event data.</param>
        private void PeriodContextView_AddGrpBx_StartDate_RadDatePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            if (args == null)
                return;

            var vm = DataContext as PeriodContextViewModel;

            // Add-box pickers report through their own view model methods, so add and edit values
            // stay separate.
            vm?.RaiseAddStartDateChanged(args.IsParsingSuccessful, args.Result.GetValueOrDefault());
        }

        /// <summary>
        /// Handles the ParseDateTimeValue event of the PeriodContextView_AddGrpBx_EndDate_RadDatePicker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="ParseDateTimeEventArgs"/> instance containing the event data.</param>
        private void PeriodContextView_AddGrpBx_EndDate_RadDatePicker_ParseDateTimeValue(object sender, ParseDateTimeEventArgs args)
        {
            if (args == null)
                return;

            var vm = DataContext as PeriodContextViewModel;

            vm?.RaiseAddEndDateChanged(args.IsParsingSuccessful, args.Result.GetValueOrDefault());
        }
    }
}
