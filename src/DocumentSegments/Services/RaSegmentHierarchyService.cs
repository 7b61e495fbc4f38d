/*
 * Routes each document-segment hierarchy operation to its own handler, so callers use one service
 * instead of many. The constructor takes one handler per operation plus a logger, rejects any
 * null, and stores them in read-only fields. The compiler picks each Execute overload by the
 * static type of its argument. Command overloads run their handler and then write one info line to
 * the log; query overloads return the handler's answer unchanged and log nothing. Two handlers
 * serve two command types each: the add handler and the edit handler both take segment and segment
 * folder commands.
 */
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using DocumentSegments.Services.Hierarchy.Handlers;
using EnsureThat;
using Prism.Logging;
using Common.Extensions;
using Data.DocumentSegments;

namespace DocumentSegments.Services
{
    /// <summary>
    /// Both listed interfaces have the same simple name, and the second is fully qualified. A type
    /// cannot list the same interface twice, so the unqualified one must resolve to a different
    /// type.
    /// </summary>
    internal sealed class RaSegmentHierarchyService : IRaSegmentHierarchyService, DocumentSegments.Contracts.IRaSegmentHierarchyService
    {
        #region Fields

        /// <summary>
        /// Each handler is injected once and kept for the life of the service; readonly prevents
        /// replacing it after construction.
        /// </summary>
        private readonly IGetRootQueryHandler _getRootQueryHandler;
        /// <summary>
        /// This one instance serves both AddNewSegmentCommand and AddNewSegmentFolderCommand, so
        /// its Execute must accept both command types.
        /// </summary>
        private readonly IAddNewSegmentItemCommandHandler _addNewSegmentItemCommandHandler;
        private readonly IRemoveSegmentItemCommandHandler _removeSegmentItemCommandHandler;
        private readonly IChangeSegmentItemOrderCommandHandler _changeSegmentItemOrderCommandHandler;
        private readonly IChangeSegmentItemNameCommandHandler _changeSegmentItemNameCommandHandler;
        /// <summary>
        /// Shared like the add handler: one instance handles both EditSegmentCommand and
        /// EditSegmentFolderCommand.
        /// </summary>
        private readonly IEditSegmentItemCommandHandler _editSegmentItemCommandHandler;
        private readonly IMoveSegmentItemCommandHandler _moveSegmentItemCommandHandler;
        private readonly IChangeRootNameCommandHandler _changeRootNameCommandHandler;
        private readonly IAddNewRootSegmentWithoutContentCommandHandler _addNewRootSegmentWithoutContentCommandHandler;
        private readonly IUpdateSegmentItemTimeStampCommandHandler _updateSegmentItemTimeStampCommandHandler;
        private readonly ISynchronizeDocumentSegmentsCommandHandler _synchronizeDocumentSegmentsCommandHandler;
        private readonly IFindSegmentHierarchyItemQueryHandler _findSegmentHierarchyItemQueryHandler;
        private readonly ICheckSegmentItemNameQueryHandler _checkSegmentItemNameQueryHandler;
        private readonly ISuggestDefaultNameQueryHandler _suggestDefaultNameQueryHandler;
        private readonly IGetSegmentTypeQueryHandler _getSegmentTypeQueryHandler;
        private readonly IGetSegmentItemFullNameQueryHandler _getSegmentItemFullNameQueryHandler;
        private readonly IGetSegmentItemOrderQueryHandler _getSegmentItemOrderQueryHandler;
        private readonly IIsSegmentContentAllowedToBeEditedInReportsQueryHandler _isSegmentContentAllowedToBeEditedInReportsQueryHandler;
        private readonly IFillSegmentEmptyTimeStampsCommandHandler _fillSegmentEmptyTimeStampsCommandHandler;
        /// <summary>
        /// Only the command overloads write to this logger, at info level and only after their
        /// handler returns.
        /// </summary>
        private readonly ILoggerFacade _logger;

        #endregion //Fields

        #region Constructor

        /// <summary>
        /// Every dependency is required and none has a default, so whatever builds this service
        /// must supply all twenty arguments.
        /// </summary>
        public RaSegmentHierarchyService(
            IGetRootQueryHandler getRootQueryHandler, 
            IAddNewSegmentItemCommandHandler addNewSegmentItemCommandHandler, 
            IRemoveSegmentItemCommandHandler removeSegmentItemCommandHandler, 
            IChangeSegmentItemOrderCommandHandler changeSegmentItemOrderCommandHandler,
            IChangeSegmentItemNameCommandHandler changeSegmentItemNameCommandHandler, 
            IEditSegmentItemCommandHandler editSegmentItemCommandHandler, 
            IMoveSegmentItemCommandHandler moveSegmentItemCommandHandler, 
            IChangeRootNameCommandHandler changeRootNameCommandHandler, 
            IAddNewRootSegmentWithoutContentCommandHandler addNewRootSegmentWithoutContentCommandHandler, 
            IUpdateSegmentItemTimeStampCommandHandler updateSegmentItemTimeStampCommandHandler, 
            ISynchronizeDocumentSegmentsCommandHandler synchronizeDocumentSegmentsCommandHandler, 
            IFindSegmentHierarchyItemQueryHandler findSegmentHierarchyItemQueryHandler, 
            ICheckSegmentItemNameQueryHandler checkSegmentItemNameQueryHandler, 
            ISuggestDefaultNameQueryHandler suggestDefaultNameQueryHandler, 
            IGetSegmentTypeQueryHandler getSegmentTypeQueryHandler, 
            IGetSegmentItemFullNameQueryHandler getSegmentItemFullNameQueryHandler, 
            IGetSegmentItemOrderQueryHandler getSegmentItemOrderQueryHandler, 
            IIsSegmentContentAllowedToBeEditedInReportsQueryHandler isSegmentContentAllowedToBeEditedInReportsQueryHandler, 
            IFillSegmentEmptyTimeStampsCommandHandler fillSegmentEmptyTimeStampsCommandHandler, 
            ILoggerFacade logger)
        {
            // Every argument is checked before any field is assigned. The first null throws an
            // exception naming that parameter, so no instance is ever built with a missing
            // handler.
            Ensure.That(getRootQueryHandler, nameof(getRootQueryHandler)).IsNotNull();
            Ensure.That(addNewSegmentItemCommandHandler, nameof(addNewSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(removeSegmentItemCommandHandler, nameof(removeSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(changeSegmentItemOrderCommandHandler, nameof(changeSegmentItemOrderCommandHandler)).IsNotNull();
            Ensure.That(changeSegmentItemNameCommandHandler, nameof(changeSegmentItemNameCommandHandler)).IsNotNull();
            Ensure.That(editSegmentItemCommandHandler, nameof(editSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(moveSegmentItemCommandHandler, nameof(moveSegmentItemCommandHandler)).IsNotNull();
            Ensure.That(changeRootNameCommandHandler, nameof(changeRootNameCommandHandler)).IsNotNull();
            Ensure.That(addNewRootSegmentWithoutContentCommandHandler, nameof(addNewRootSegmentWithoutContentCommandHandler)).IsNotNull();
            Ensure.That(updateSegmentItemTimeStampCommandHandler, nameof(updateSegmentItemTimeStampCommandHandler)).IsNotNull();
            Ensure.That(synchronizeDocumentSegmentsCommandHandler, nameof(synchronizeDocumentSegmentsCommandHandler)).IsNotNull();
            Ensure.That(findSegmentHierarchyItemQueryHandler, nameof(findSegmentHierarchyItemQueryHandler)).IsNotNull();
            Ensure.That(checkSegmentItemNameQueryHandler, nameof(checkSegmentItemNameQueryHandler)).IsNotNull();
            Ensure.That(suggestDefaultNameQueryHandler, nameof(suggestDefaultNameQueryHandler)).IsNotNull();
            Ensure.That(getSegmentTypeQueryHandler, nameof(getSegmentTypeQueryHandler)).IsNotNull();
            Ensure.That(getSegmentItemFullNameQueryHandler, nameof(getSegmentItemFullNameQueryHandler)).IsNotNull();
            Ensure.That(getSegmentItemOrderQueryHandler, nameof(getSegmentItemOrderQueryHandler)).IsNotNull();
            Ensure.That(isSegmentContentAllowedToBeEditedInReportsQueryHandler, nameof(isSegmentContentAllowedToBeEditedInReportsQueryHandler)).IsNotNull();
            Ensure.That(fillSegmentEmptyTimeStampsCommandHandler, nameof(fillSegmentEmptyTimeStampsCommandHandler)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            // These are plain assignments; the null checks above are what let the Execute methods
            // call these fields without further guards.
            _getRootQueryHandler = getRootQueryHandler;
            _addNewSegmentItemCommandHandler = addNewSegmentItemCommandHandler;
            _removeSegmentItemCommandHandler = removeSegmentItemCommandHandler;
            _changeSegmentItemOrderCommandHandler = changeSegmentItemOrderCommandHandler;
            _changeSegmentItemNameCommandHandler = changeSegmentItemNameCommandHandler;
            _editSegmentItemCommandHandler = editSegmentItemCommandHandler;
            _moveSegmentItemCommandHandler = moveSegmentItemCommandHandler;
            _changeRootNameCommandHandler = changeRootNameCommandHandler;
            _addNewRootSegmentWithoutContentCommandHandler = addNewRootSegmentWithoutContentCommandHandler;
            _updateSegmentItemTimeStampCommandHandler = updateSegmentItemTimeStampCommandHandler;
            _synchronizeDocumentSegmentsCommandHandler = synchronizeDocumentSegmentsCommandHandler;
            _findSegmentHierarchyItemQueryHandler = findSegmentHierarchyItemQueryHandler;
            _checkSegmentItemNameQueryHandler = checkSegmentItemNameQueryHandler;
            _suggestDefaultNameQueryHandler = suggestDefaultNameQueryHandler;
            _getSegmentTypeQueryHandler = getSegmentTypeQueryHandler;
            _getSegmentItemFullNameQueryHandler = getSegmentItemFullNameQueryHandler;
            _getSegmentItemOrderQueryHandler = getSegmentItemOrderQueryHandler;
            _isSegmentContentAllowedToBeEditedInReportsQueryHandler = isSegmentContentAllowedToBeEditedInReportsQueryHandler;
            _fillSegmentEmptyTimeStampsCommandHandler = fillSegmentEmptyTimeStampsCommandHandler;
            _logger = logger;
        }
        #endregion //Constructor

        #region Public Methods
        /// <summary>
        /// Every command overload keeps the same order: run the handler, then log. If the handler
        /// throws, no log line is written, so a log entry means the handler returned normally.
        /// </summary>
        public void Execute(AddNewSegmentCommand command)
        {
            _addNewSegmentItemCommandHandler.Execute(command);

            // Name and Id are read from the command after the handler has run. For Name "Intro"
            // and Id 7, the line is "Segment [name: 'Intro', id: '7'] created."
            _logger.Info($"Segment [name: '{command.Name}', id: '{command.Id}'] created.");
        }

        /// <summary>
        /// Goes to the same handler as a plain segment; only the log text differs, saying "Segment
        /// folder" instead.
        /// </summary>
        public void Execute(AddNewSegmentFolderCommand command)
        {
            _addNewSegmentItemCommandHandler.Execute(command);

            _logger.Info($"Segment folder [name: '{command.Name}', id: '{command.Id}'] created.");
        }

        public void Execute(RemoveSegmentItemCommand command)
        {
            _removeSegmentItemCommandHandler.Execute(command);

            // Only the identifier is logged; for SegmentItemId 12 the line is "Segment [12]
            // removed."
            _logger.Info($"Segment [{command.SegmentItemId}] removed.");
        }

        public void Execute(ChangeSegmentItemOrderCommand command)
        {
            _changeSegmentItemOrderCommandHandler.Execute(command);

            // NewOrder is written as given. For item 5 and NewOrder 2, the line reads "Changed
            // order of segment [5] to 2."
            _logger.Info($"Changed order of segment [{command.SegmentItemId}] to {command.NewOrder}.");
        }

        public void Execute(ChangeSegmentItemNameCommand command)
        {
            _changeSegmentItemNameCommandHandler.Execute(command);

            // Unlike the create and edit messages, the new name is not quoted, so an empty NewName
            // gives a line ending in "name to ."
            _logger.Info($"Changed segment [{command.SegmentItemId}] name to {command.NewName}.");
        }

        public void Execute(EditSegmentCommand command)
        {
            _editSegmentItemCommandHandler.Execute(command);

            _logger.Info($"Segment [name: '{command.Name}', id: '{command.Id}'] edited.");
        }

        /// <summary>
        /// Shares the edit handler with plain segments; only the log wording marks this call as a
        /// folder edit.
        /// </summary>
        public void Execute(EditSegmentFolderCommand command)
        {
            _editSegmentItemCommandHandler.Execute(command);

            _logger.Info($"Segment folder [name: '{command.Name}', id: '{command.Id}'] edited.");
        }

        public void Execute(MoveSegmentItemCommand command)
        {
            _moveSegmentItemCommandHandler.Execute(command);

            // Logs Name alongside SegmentItemId, so both must be readable on a move command once
            // the handler returns.
            _logger.Info($"Segment [name: '{command.Name}', id: '{command.SegmentItemId}'] moved.");
        }

        public void Execute(ChangeRootNameCommand command)
        {
            _changeRootNameCommandHandler.Execute(command);

            // Built by concatenation rather than interpolation, with the same result. For NewName
            // "Reports" it gives "Changed segments root name to Reports."
            _logger.Info("Changed segments root name to " + command.NewName + ".");
        }

        public void Execute(AddNewRootSegmentWithoutContentCommand command)
        {
            _addNewRootSegmentWithoutContentCommandHandler.Execute(command);

            // Only the new root's Id is recorded, with no name, because the message reads no other
            // property.
            _logger.Info($"Added new root [{command.Id}].");
        }

        public void Execute(UpdateSegmentItemTimeStampCommand command)
        {
            _updateSegmentItemTimeStampCommandHandler.Execute(command);

            // nameof gives the literal type and property names, so for SegmentItemId 42 the line
            // is "UpdateSegmentItemTimeStampCommand SegmentItemId 42".
            _logger.Info($"{nameof(UpdateSegmentItemTimeStampCommand)} {nameof(command.SegmentItemId)} {command.SegmentItemId}");
        }

        public void Execute(SynchronizeDocumentSegmentsCommand command)
        {
            _synchronizeDocumentSegmentsCommandHandler.Execute(command);

            // Uses the same nameof pattern and identifies the synchronization only by its
            // SourceDocumentId.
            _logger.Info($"{nameof(SynchronizeDocumentSegmentsCommand)} {nameof(command.SourceDocumentId)} {command.SourceDocumentId}");
        }

        public void Execute(FillSegmentEmptyTimeStampsCommand command)
        {
            _fillSegmentEmptyTimeStampsCommandHandler.Execute(command);

            // Logs only the command type name; no property of the command is recorded.
            _logger.Info($"{nameof(FillSegmentEmptyTimeStampsCommand)}");
        }

        /// <summary>
        /// Query overloads add nothing of their own: no logging and no checks. The handler's result
        /// is returned as is, including whatever it returns when nothing matches.
        /// </summary>
        public IRaSegmentHierarchyRoot Execute(GetRootQuery query)
        {
            return _getRootQueryHandler.Execute(query);
        }

        public IRaSegmentHierarchyItem Execute(FindSegmentHierarchyItemQuery query)
        {
            return _findSegmentHierarchyItemQueryHandler.Execute(query);
        }

        /// <summary>
        /// The boolean comes straight from the handler; what true means is decided there, not here.
        /// </summary>
        public bool Execute(CheckSegmentItemNameQuery query)
        {
            return _checkSegmentItemNameQueryHandler.Execute(query);
        }

        /// <summary>
        /// The suggested name is returned unchanged; no uniqueness check against
        /// CheckSegmentItemNameQuery happens in this method.
        /// </summary>
        public string Execute(SuggestDefaultNameQuery query)
        {
            return _suggestDefaultNameQueryHandler.Execute(query);
        }

        public SegmentType Execute(GetSegmentTypeQuery query)
        {
            // The SegmentType value is passed back untouched from the handler, with no mapping or
            // default applied here.
            return _getSegmentTypeQueryHandler.Execute(query);
        }

        public string Execute(GetSegmentItemFullNameQuery query)
        {
            return _getSegmentItemFullNameQueryHandler.Execute(query);
        }

        /// <summary>
        /// The only thing that pairs this query with the handler held in the "Reports" field is
        /// this call.
        /// </summary>
        public bool Execute(IsSegmentContentAllowedToBeEditedInReportQuery query)
        {
            return _isSegmentContentAllowedToBeEditedInReportsQueryHandler.Execute(query);
        }

        public int Execute(GetSegmentItemOrderQuery query)
        {
            // The handler's integer is returned as is; no range check happens here.
            return _getSegmentItemOrderQueryHandler.Execute(query);
        }
        #endregion //Public Methods
    }
}
