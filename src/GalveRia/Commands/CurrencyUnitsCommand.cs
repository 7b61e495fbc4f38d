/*
 * Opens the currency units dialog as a modal window owned by the main window, creating it through
 * an injected factory each time the command runs. The command is enabled only while a document is
 * open and the application window is not closing.
 */
using EnsureThat;
using GalveRia.CurrencyUnits;
using System;
using System.Windows;

namespace GalveRia.Commands
{
    public class CurrencyUnitsCommand : Common.ViewModelInfrastructure.Command
    {
        private readonly Func<CurrencyDialog> _currencyDialogFactory;
        private readonly ApplicationMenuViewModel _avm;
        public CurrencyUnitsCommand(Func<CurrencyDialog> currencyDialogFactory, ApplicationMenuViewModel avm)
        {
            Ensure.That(currencyDialogFactory, "currencyDialogFactory")
                .IsNotNull();

            Ensure.That(avm, "avm")
                .IsNotNull();

            _currencyDialogFactory = currencyDialogFactory;
            _avm = avm;
        }

        #region ICommand Members

        public override bool CanExecute(object parameter)
        {
            // Both conditions must hold: with no current document, or while the window is closing,
            // the command is disabled.
            return !(_avm.CurrentDocument is null) && !_avm.IsInWindowClosingProcess;
        }

        public override void Execute(object parameter)
        {
            // Dispatcher.Invoke is synchronous, so Execute returns only after the modal dialog has
            // been closed.
            Dispatcher.Invoke(OpenDialogWindow);
        }
        #endregion
        #region private methods

        private void OpenDialogWindow()
        {
            var dlg = _currencyDialogFactory();
            // Owning the dialog by the main window keeps it above that window.
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();
        }
        #endregion
    }
}
