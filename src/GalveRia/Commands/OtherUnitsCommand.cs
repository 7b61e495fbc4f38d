/*
 * Opens the Other Units dialog modally, owned by the main window, with the dialog resolved from
 * the container each time the command runs. It is enabled only when the menu view model has a
 * current document and the application is not closing.
 */
using log4net;
using Unity;
using GalveRia.OtherUnits;
using Common.ViewModelInfrastructure;
using System;
using System.Windows;

namespace GalveRia.Commands
{
    public class OtherUnitsCommand : Command
	{
        public OtherUnitsCommand(IUnityContainer container, ApplicationMenuViewModel avm)
		{
			_container = container;
			_avm = avm;
		}

        public override bool CanExecute(object parameter)
		{
			return (!_avm.IsInWindowClosingProcess && _avm.CurrentDocument != null);
		}

        public override void Execute(object parameter)
		{
            _log.Info("Show 'Other Units' Dialog");
            // OpenDialogWindow ignores its argument; the one-element array only fills the
            // delegate's single object parameter.
            this.Dispatcher.Invoke(new Action<object>(OpenDialogWindow), new[] { new object() });
		}

        private void OpenDialogWindow(object param)
        { 
            OtherUnitsDialog otherUnitsDialog = _container.Resolve<OtherUnitsDialog>();
            otherUnitsDialog.Owner = Application.Current.MainWindow;
            otherUnitsDialog.ShowDialog();
        }

		private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;
        private static readonly ILog _log = LogManager.GetLogger(typeof(OtherUnitsCommand));
	}
}
