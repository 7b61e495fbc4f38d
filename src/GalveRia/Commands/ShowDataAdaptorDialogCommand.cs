/*
 * Passes the new and old adaptor types for a selected configurable data object to the application
 * menu view model, which sets the adaptor details.
 */
using log4net;
using Common.ViewModelInfrastructure;
using Data;
using EnsureThat;

namespace GalveRia.Commands
{
	public class ShowDataAdaptorDialogCommand : Command
	{
		private static ILog _log = LogManager.GetLogger(typeof(ShowDataAdaptorDialogCommand));
		private ApplicationMenuViewModel _avm;

		public ShowDataAdaptorDialogCommand(ApplicationMenuViewModel avm)
		{
            _avm = avm;
		}

		public override bool CanExecute(object parameter)
		{
            // Also guards against a null view model, which the constructor does not check.
            return _avm != null && !_avm.IsInWindowClosingProcess && _avm.CurrentDocument != null && _avm.ContextualSelectedTagDataObject != null && _avm.ContextualSelectedTagDataObject.SupportsConfiguration;
		}

		public override void Execute(object parameter)
		{
			// Any parameter that is not a ShowDataAdaptorDialogParameter, including null, is
			// ignored.
			var p = parameter as ShowDataAdaptorDialogParameter;
			if (p != null)
			{
				_log.InfoFormat("Show data adaptor single-edit : {0}", p.NewAdaptorType);
				_avm.SetDataAdaptorDetails(p.NewAdaptorType, p.OldAdaptorType);
			}
		}
	}
}
