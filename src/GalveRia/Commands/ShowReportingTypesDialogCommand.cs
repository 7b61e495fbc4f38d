/*
 * Shows the reporting types dialog modally and refreshes the explorer panel's node display when
 * the dialog's view model reports changes.
 */
using System.Windows;
using log4net;
using Common.ViewModelInfrastructure;
using GalveRia.ExplorerPanel;
using GalveRia.ReportingTypeDialog;
using EnsureThat;
using Unity;
using Prism.Logging;

namespace GalveRia.Commands
{
	public class ShowReportingTypesDialogCommand : Command
	{
		private static ILog _log = LogManager.GetLogger(typeof(ShowReportingTypesDialogCommand));
		private Unity.IUnityContainer _container;
		private ApplicationMenuViewModel _avm;
		
        public ShowReportingTypesDialogCommand(Unity.IUnityContainer container, ApplicationMenuViewModel avm)
		{
			_container = container;
			_avm = avm;
		}

		public override bool CanExecute(object parameter)
		{
			// Enabled whenever the window is not in its closing process, with or without a
			// document.
			return (!_avm.IsInWindowClosingProcess);
		}

		public override void Execute(object parameter)
		{
			
            _log.Info("Show 'Reporting Types' Dialog");
            var reportingTypeDialog = _container.Resolve<ReportingTypeDialog.ReportingTypeDialog>();
            reportingTypeDialog.Owner = Application.Current.MainWindow;
            reportingTypeDialog.ShowDialog();

			// Checked only after ShowDialog returns. With no changes the explorer panel is left as
			// it was and is not resolved from the container.
			if (reportingTypeDialog.ReportingTypeViewModel.AnyChangesMade)
			{
				// Update the node text in explorer panel
				var exviewModel = _container.Resolve<ExplorerPanelViewModel>();
				exviewModel.UpdateExplorerNodesDisplay();
               }			
		}
	}
}
