/*
 * Opens the entity context dialog modally over the main window, only while a document is open and
 * the window is not closing.
 */
using Common.ViewModelInfrastructure;
using log4net;
using Unity;
using GalveRia.EntityContext;
using System;
using System.Windows;

namespace GalveRia.Commands
{
    public class EntityContextCommand : Command
    {
        private IUnityContainer _container;
        private ApplicationMenuViewModel _avm;

        private static readonly ILog _log = LogManager.GetLogger(typeof(EntityContextCommand));


        public EntityContextCommand(IUnityContainer container, ApplicationMenuViewModel avm)
        {
            _container = container;
            _avm = avm;
        }

        public override bool CanExecute(object parameter)
        {
            return !_avm.IsInWindowClosingProcess && _avm.CurrentDocument != null;
        }

        public override void Execute(object parameter)
        {
            // Invoke runs the dialog on the command's dispatcher and returns only after the modal
            // dialog closes; OpenDialogWindow ignores the object argument.
            Dispatcher.Invoke(new Action<object>(OpenDialogWindow), new object());
        }

        private void OpenDialogWindow(object param)
        {
            _log.Info("Show 'Entity Context' Dialog");

            EntityContextDialog dlg = _container.Resolve<EntityContextDialog>();

            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowDialog();
        }
    }
}
