/*
 * Sets roll-forward relationships among groups of numeric tag anchors selected in a table. The
 * provider groups the selected anchors by the argument's table group kind. The command is enabled
 * only when some group holds more than one anchor, and executing it passes each group to the
 * resolver with one shared progress object. A positive count is reported, published as a segment
 * change and marks the document dirty; otherwise a warning is shown and the document is left
 * untouched.
 */
using Common.Commands;
using Data.Events;
using Prism.Events;
using GalveRia.Properties;
using GalveRia.RollForwardRelationship.Data;
using GalveRia.RollForwardRelationship.Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts.CurrentDocument;
using System.Linq;
using System.Windows.Input;

namespace GalveRia.RollForwardRelationship.Commands
{
    internal sealed class SetRollForwardRelationshipAmongstObjectsCommand : ISetRollForwardRelationshipAmongstObjectsCommand
    {
        private readonly ITableSelectedTagNumericAnchorsProvider _tableSelectedTagNumericAnchorsProvider;
        private readonly IRollForwardRelationshipResolver _rollForwardRelationshipResolver;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMessageService _messageService;
        private readonly IEventAggregator _eventAggregator;

        public SetRollForwardRelationshipAmongstObjectsCommand(
            ITableSelectedTagNumericAnchorsProvider tableSelectedTagNumericAnchorsProvider,
            IRollForwardRelationshipResolver rollForwardRelationshipResolver,
            ICurrentDocumentService currentDocumentService,
            IMessageService messageService,
            IEventAggregator eventAggregator)
        {
            _tableSelectedTagNumericAnchorsProvider = tableSelectedTagNumericAnchorsProvider;
            _rollForwardRelationshipResolver = rollForwardRelationshipResolver;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _eventAggregator = eventAggregator;

            // The argument carries the document and the grouping kind, and both CanExecute and
            // Execute regroup from it.
            Command = new AsyncRelayCommand<SetRollForwardRelationshipAmongstObjectsArgs>(Execute, CanExecute);
        }

        public ICommand Command { get; }

        private bool CanExecute(SetRollForwardRelationshipAmongstObjectsArgs parameter)
        {
            // A single anchor has nothing to relate to, so groups of one do not enable the
            // command.
            return _tableSelectedTagNumericAnchorsProvider.GroupSelectedTagAnchors(
                parameter.Document, parameter.TableGroupKind).Any(g => g.Count > 1);
        }

        private void Execute(SetRollForwardRelationshipAmongstObjectsArgs parameter)
        {
            var result = new RollForwardRelationshipProgress();

            // Groups of one are passed to the resolver too; whether they add to Progress is up to
            // it.
            foreach (var items in _tableSelectedTagNumericAnchorsProvider.GroupSelectedTagAnchors(parameter.Document, parameter.TableGroupKind))
            {
                _rollForwardRelationshipResolver.SetRelationships(items, result);
            }

            // Any progress recorded across all groups takes the success path; zero means nothing
            // was set.
            if (result.Progress > 0)
            {
                _messageService.ShowInformation(
                    string.Format(Resources.RollForwardSetRelationshipAmongstObjectsInfo, result.Progress),
                    Resources.RollForwardSetRelationshipAmongstObjectsMessageTitle);

                _eventAggregator.GetEvent<SegmentContentChangedEvent>().Publish(
                    _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId);

                _currentDocumentService.CurrentDocument.IsDirty = true;
                // Returning here keeps the warning below for the case where nothing was set.
                return;
            }

            _messageService.ShowWarning(
                Resources.RollForwardSetRelationshipAmongstObjectsWarning,
                Resources.RollForwardSetRelationshipAmongstObjectsMessageTitle);
        }
    }
}
