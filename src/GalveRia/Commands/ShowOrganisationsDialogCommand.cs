/*
 * Shows the organisations dialog modally and, when the dialog reports changes, refreshes the
 * explorer panel's node display.
 */
using System.Windows;
using log4net;
using Common.ViewModelInfrastructure;
using GalveRia.ExplorerPanel;
using GalveRia.OrganisationDialog;
using EnsureThat;
using Unity;
using Prism.Logging;

namespace GalveRia.Commands
{
	public class ShowOrganisationsDialogCommand : Command
	{
		private static ILog _log = LogManager.GetLogger(typeof(ShowOrganisationsDialogCommand));
		private Unity.IUnityContainer _container;
		private ApplicationMenuViewModel _avm;
		
        public ShowOrganisationsDialogCommand(Unity.IUnityContainer container, ApplicationMenuViewModel avm)
		{
			_container = container;
			_avm = avm;
		}

		public override bool CanExecute(object parameter)
		{
			// Only the window-closing state is checked; no open document is needed.
			return (!_avm.IsInWindowClosingProcess);
		}

		public override void Execute(object parameter)
		{
            _log.Info("Show 'Workflow - Organisations' Dialog");
            var organisationDialog = _container.Resolve<OrganisationDialog.OrganisationDialog>();
            organisationDialog.Owner = Application.Current.MainWindow;
            organisationDialog.ShowDialog();

			// AnyChangesMade is read after the modal dialog has closed, so it covers every edit
			// made while it was open. The explorer view model is resolved only when there is
			// something to refresh.
			if (organisationDialog.OrganisationViewModel.AnyChangesMade)
			{
                // Update the node text in explorer panel
                var exviewModel = _container.Resolve<ExplorerPanelViewModel>();
                exviewModel.UpdateExplorerNodesDisplay();
                }			
		}
	}
}
