/*
 * Opens the maintain-entities dialog for a reporting type view model passed as the command
 * parameter, and initialises the dialog's view model with it before showing the dialog modally.
 */
using System.Windows;
using log4net;
using Common.ViewModelInfrastructure;
using GalveRia.EnterpriseData;
using GalveRia.MaintainEntitiesDialog;
using EnsureThat;
using Unity;
using Prism.Logging;

namespace GalveRia.Commands
{
	public class ShowMaintainEntitiesDialogCommand : Command
	{
		private static ILog _log = LogManager.GetLogger(typeof(ShowMaintainEntitiesDialogCommand));
		private Unity.IUnityContainer _container;
		private ApplicationMenuViewModel _avm;
		
        public ShowMaintainEntitiesDialogCommand(Unity.IUnityContainer container, ApplicationMenuViewModel avm)
		{
			_container = container;
			_avm = avm;
		}

		public override bool CanExecute(object parameter)
		{
			// Enabled whenever the window is not closing; the parameter is checked only at
			// execution.
			return (!_avm.IsInWindowClosingProcess);
		}

		public override void Execute(object parameter)
		{
			var rtvm = parameter as ReportingTypeDataViewModel;

			// A missing or differently typed parameter makes the command exit without logging or
			// opening a dialog.
			if (rtvm == null) return ;

            _log.Info("Show 'Workflow - Maintain Entities' Dialog");
            var maintainEntitiesDialog = _container.Resolve<MaintainEntitiesDialog.MaintainEntitiesDialog>();
            maintainEntitiesDialog.Owner = Application.Current.MainWindow;

			// Initialise the data for the dialog
			maintainEntitiesDialog.MaintainEntitiesViewModel.Initialise(rtvm);
            // ShowDialog blocks until the dialog closes, and nothing is read back from the dialog
            // afterwards.
            maintainEntitiesDialog.ShowDialog();
		}
	}
}
