/*
 * Shows the export dialog for a grid and hands it the export source passed as the command
 * parameter.
 */
using System.Windows;
using log4net;
using Common;
using Common.ViewModelInfrastructure;
using EnsureThat;
using Unity;

namespace GalveRia.Commands
{
	public class ShowExportGridDialogCommand : Command
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(ShowExportGridDialogCommand));
        private readonly Unity.IUnityContainer _container;

        public ShowExportGridDialogCommand(Unity.IUnityContainer container)
        {
            Ensure.That(container, "container").IsNotNull();
            _container = container;
        }


		public override bool CanExecute(object parameter)
		{
			// Always enabled, regardless of window state or open document.
			return true;
		}

		public override void Execute(object parameter)
		{
			Log.Info("Show 'Export' Dialog");
            var dialog = _container.Resolve<ExportGridDialog.ExportGridDialog>();
			dialog.Owner = Application.Current.MainWindow;
			// The parameter must be a GridViewExportSource. Any other type throws
			// InvalidCastException before the dialog appears, while null is passed through as
			// null.
			dialog.ExportGridViewModel.ExportSource = (GridViewExportSource)parameter;
			dialog.ShowDialog();
		}
	}
}
