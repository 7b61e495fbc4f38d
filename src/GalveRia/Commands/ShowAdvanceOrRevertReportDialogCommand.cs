/*
 * Opens the modal Advance or Revert Report dialog for the report passed as the command parameter.
 * The dialog is resolved from the Unity container, owned by the main window, and given the report
 * before it is shown.
 */
using log4net;
using Unity;
using GalveRia.AdvanceOrRevertReportDialog;
using Common.ViewModelInfrastructure;
using GalveRia.EnterpriseData;
using GalveRia.Commands;
using System.Windows;

namespace GalveRia.Commands
{
    public class ShowAdvanceOrRevertReportDialogCommand : Command
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ShowAdvanceOrRevertReportDialogCommand));

        private IUnityContainer _container;
        private ApplicationMenuViewModel _avm = null;

        public ShowAdvanceOrRevertReportDialogCommand(IUnityContainer container, ApplicationMenuViewModel avm)
        {
            _container = container;
            _avm = avm;
        }

        public override bool CanExecute(object parameter)
        {
            // The command is disabled while the main window is closing.
            return !_avm.IsInWindowClosingProcess;
        }

        public override void Execute(object parameter)
        {
            var report = parameter as ReportContentDataViewModel;

            // A parameter that is not a ReportContentDataViewModel is silently ignored: no log
            // entry and no dialog.
            if (report != null)
            {
                _log.InfoFormat("Show 'Workflow - Advance or Revert Report' Dialog");

                AdvanceOrRevertReportDialog.AdvanceOrRevertReportDialog window = _container.Resolve<AdvanceOrRevertReportDialog.AdvanceOrRevertReportDialog>();
                // The main window is set as owner so the dialog stays in front of it while open.
                window.Owner = Application.Current.MainWindow;
                window.AdvanceOrRevertReportViewModel.Report = report;
                // ShowDialog blocks until the dialog closes, so Execute returns only after the
                // user has finished with it.
                window.ShowDialog();
            }
        }
    }
}
