/*
 * Dispatches keyboard search shortcuts, passed as string parameters, to the primary tags taxonomy
 * view model. FocusSearchBox makes the primary tags pane active and raises the taxonomy's search
 * event. Each of the four navigation keys first checks the matching navigate command, then
 * requests focus on the authoring tree and navigates, passing true for the usable-tag variants and
 * false for the others. Any other parameter string does nothing.
 */
using log4net;
using Common.ViewModelInfrastructure;
using Common.Events;
using Data;
using Common.Enums;
using GalveRia.DataTagsPanel;

namespace GalveRia.Commands
{
    public class SearchFunctionKeyCommand : Command
    {
        private static ILog _log = LogManager.GetLogger(typeof(SearchFunctionKeyCommand));

        private TaxonomyViewModel _tvm;
        private ApplicationMenuViewModel _avm;
        private DataTagsPanelViewModel _dtvm;

        public SearchFunctionKeyCommand(TaxonomyViewModel tvm, ApplicationMenuViewModel avm, DataTagsPanelViewModel dtvm)
        {
            _tvm = tvm;
            _avm = avm;
            _dtvm = dtvm;
        }
        public override bool CanExecute(object parameter)
        {
            // Shortcuts are disabled while the main window is closing or before a taxonomy has
            // loaded.
            return !_avm.IsInWindowClosingProcess && _tvm.TaxonomyLoaded;
        }
        public override void Execute(object parameter)
        {
            _log.InfoFormat("Run search function key : {0}", parameter.ToString());
            // The parameter is matched by its ToString value, so it must equal one of these case
            // labels exactly, including case.
            switch (parameter.ToString())
            {
                case "FocusSearchBox":
                    _avm.ActivePane = PaneType.PrimaryTagsTaxonomy;
                    _tvm.RaiseSearchFunctionEvent();
                    break;
                case "SearchDown":
                    // CanExecute is tested with null while Execute receives a bool, so the
                    // availability check does not depend on the usable-tag choice.
                    if (_tvm.NavigateDownCommand.CanExecute(null))
                    {
                        // Focus moves to the authoring tree before navigation, and only when
                        // navigation can run.
                        DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.AuthoringTree));
                        _tvm.NavigateDownCommand.Execute(false);
                    }
                    break;
                case "SearchUp":
                    if (_tvm.NavigateUpCommand.CanExecute(null))
                    {
                        DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.AuthoringTree));
                        _tvm.NavigateUpCommand.Execute(false);
                    }
                    break;
                case "SearchUsableTagDown":
                    if (_tvm.NavigateDownCommand.CanExecute(null))
                    {
                        DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.AuthoringTree));
                        // Passes true where SearchDown passes false; that is the only difference
                        // between the two keys.
                        _tvm.NavigateDownCommand.Execute(true);
                    }
                    break;
                case "SearchUsableTagUp":
                    if (_tvm.NavigateUpCommand.CanExecute(null))
                    {
                        DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.AuthoringTree));
                        _tvm.NavigateUpCommand.Execute(true);
                    }

                    break;
            }
        }
    }
}
