/*
 * Shows the Period Contexts dialog as a modal window owned by the main window, resolving the
 * dialog from the container on each execution. The command is available only while a document is
 * open in the menu view model and the window is not closing.
 */
using log4net;
using Unity;
using GalveRia.PeriodContext;
using Common.ViewModelInfrastructure;
using System;
using System.Windows;

namespace GalveRia.Commands
{
    public class PeriodContextCommand : Command
	{
        public PeriodContextCommand(IUnityContainer container, ApplicationMenuViewModel avm)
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
            _log.Info("Show 'Period Contexts' Dialog");
            // The dispatcher invokes OpenDialogWindow with a placeholder object, which that method
            // never reads.
            this.Dispatcher.Invoke(new Action<object>(OpenDialogWindow), new[] { new object() });
        }

        private void OpenDialogWindow(object param)
        { 
            PeriodContextDialog periodContextDialog = _container.Resolve<PeriodContextDialog>();
            periodContextDialog.Owner = Application.Current.MainWindow;
            periodContextDialog.ShowDialog();
        }

		private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;
        private static readonly ILog _log = LogManager.GetLogger(typeof(PeriodContextCommand)); 
	}
}
