namespace Common.FindAndReplaceDialog
{
    using System.Collections.Generic;
    using System.Windows;

    using Common.ViewModelInfrastructure;

    using log4net;

    /// <summary>
    /// Shows the find-and-replace dialog modally over the main window and returns the entered
    /// texts.
    /// </summary>
    public class FindAndReplaceDialogService : ViewModel
    {
        /// <summary>
        ///    The method returns a list containing a search string and a replace string.
        /// </summary>
        /// <returns>
        ///    The result might be null, e.g. if no search action has been taken by the user.
        /// </returns>
        public List<string>? ShowFindAndReplaceDialog()
        {
            return ShowDialog();
        }

        private List<string>? ShowDialog()
        {
            _log.Info("Show 'Find and Replace' Dialog");
            // Requires a running application with a main window as owner.
            var dialog = new FindAndReplaceDialog { Owner = Application.Current.MainWindow };
            dialog.ShowDialog();

            if (dialog.DialogResult == true)
            {
                // Element 0 is the search text and element 1 the replacement; either may be empty.
                return new List<string> { dialog.FindAndReplaceViewModel.TextToFind, dialog.FindAndReplaceViewModel.TextToReplace };
            }

            // Cancel or closing the window leaves DialogResult false or null.
            return null;
        }

        #region Log Declaration

        private static readonly ILog _log = LogManager.GetLogger(typeof(FindAndReplaceDialogService));

        #endregion
    }
}
