/*
 * Handles a report variables changed event by refreshing the current document's report variable
 * data adaptors and then updating the application menu view model. It stops early when no document
 * is open or when the refresh yields no tags. Otherwise it asks the view model to refresh
 * anchor-based collections for each adaptor's type, updates the inline tags, and refreshes the
 * editor unless layout is suspended. A UI busy indicator wraps this work, except while rolling
 * forward or opening a file.
 */
using System.Linq;
using Data;
using EnsureThat;
using Common.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Events;
using Services.Interfaces;
using GalveRia.Properties;

namespace GalveRia
{
    internal  sealed class ReportVariableChangedHandler : IHandles<ReportVariablesChangedEvent>
    {
        private readonly ApplicationMenuViewModel _avm;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDataService _dataService;
        private readonly IReportVariableService _reportVariableService;

        public ReportVariableChangedHandler( ApplicationMenuViewModel avm, ICurrentDocumentService currentDocumentService, IDataService dataService,
            IReportVariableService reportVariableService)
        {
            Ensure.That(avm, "avm").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(reportVariableService, "reportVariableService").IsNotNull();

            _avm = avm;
            _currentDocumentService = currentDocumentService;
            _dataService = dataService;
            _reportVariableService = reportVariableService;
        }

        public void Handle(ReportVariablesChangedEvent @event)
        {
            // Every later call needs a document, so with none open the event is ignored.
            if( _currentDocumentService.CurrentDocument == null )
                return;

            // The same adaptor sequence is passed to the service here and enumerated again below
            // to refresh the collections per type.
            var dataAdaptors = _dataService.GetAvailableRefreshReportVariablesAdaptors( _currentDocumentService.CurrentDocument );
            var tags = _reportVariableService.RefreshReportVariablesDataAdaptors(dataAdaptors.Cast<IRefreshReportVariablesDataAdaptor>(),
                _currentDocumentService.CurrentDocument, @event.Variables );

            // An empty tag result means nothing in the document changed, so the UI is left alone
            // and no busy indicator is shown.
            if( !tags.Any() )
                return;

            // This condition is repeated at the end so that Start and End are called as a pair.
            if( !_avm.IsRollingForward && !_avm.IsOpeningFile )
                _avm.StartUILevelBusyIndicator( Resources.ApplicationMenuViewModel_reportVariableService_ReportVariableChangedBusyMessage );

            // The null second argument is passed for every adaptor.
            foreach (var dataAdaptor in dataAdaptors)
                _avm.RaiseRefreshAnchorBasedCollections( dataAdaptor.GetInfo().TypeName, null );

            _avm.UpdateInlineTags( tags );

            // While layout is suspended the editor refresh is skipped.
            if( !_avm.IsEditorLayoutSuspended )
                _avm.NewEditor.Refresh();

            if( !_avm.IsRollingForward && !_avm.IsOpeningFile )
                _avm.EndUILevelBusyIndicator();
        }
    }
}
