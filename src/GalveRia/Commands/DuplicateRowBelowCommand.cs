using Common.ViewModelInfrastructure;
using log4net;
using Unity;
using GalveRia.DuplicateRowBelowDialog;
using System.Windows;

namespace GalveRia.Commands
{
    /// <summary>
    /// Opens the duplicate-row dialog, then expands the row by the number picked in it.
    /// </summary>
    public class DuplicateRowBelowCommand : Command
    {
        private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;

        private static readonly ILog _log = LogManager.GetLogger(typeof(DuplicateRowBelowCommand));


        public DuplicateRowBelowCommand(IUnityContainer container, ApplicationMenuViewModel avm)
        {
            _container = container;
            _avm = avm;
        }

        /// <summary>
        /// Disabled while the main window is closing so no modal dialog opens over a closing owner.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return !_avm.IsInWindowClosingProcess;
        }

        public override void Execute(object parameter)
        {
            _log.Info("Show 'Duplicate Row Below' Dialog");

            // Resolved per call so each dialog opens with a fresh view model from the container.
            DuplicateRowBelowDialog.DuplicateRowBelowDialog dlg = _container.Resolve<DuplicateRowBelowDialog.DuplicateRowBelowDialog>();

            dlg.Owner = Application.Current.MainWindow;
            // OK closes the dialog through the view model's close request without setting a
            // dialog result, so that request is what marks the count as confirmed.
            bool confirmed = false;
            dlg.DuplicateRowBelowViewModel.RequestClose += (sender, e) => confirmed = true;
            dlg.ShowDialog();

            // The row expansion runs only when OK confirmed the dialog, and the guard
            // on the expand command is checked before using the chosen count.
            if (confirmed && _avm.ExpandRowUsingCSTCommand.CanExecute(null))
            {
                _avm.ExpandRowUsingCSTCommand.Execute(dlg.DuplicateRowBelowViewModel.NumericUpDownValue);
            }
        }
    }
}
