/*
 * Routes each bookmark and reference command or query to exactly one injected handler and adds no
 * logic of its own, so an Execute call behaves, returns and throws as that handler does. The five
 * handlers are checked for null once at construction and then held in readonly fields for the
 * instance's lifetime. No other state is kept, and calls may come in any order.
 */
using EnsureThat;
using Bookmarks.Contracts;
using Bookmarks.Models;
using Bookmarks.Services.CommandsAndQueries;
using Bookmarks.Services.Handlers;
using Common.ServiceInfrastructure;
using System.Collections.Generic;

namespace Bookmarks.Services
{
    internal sealed class DocumentReferencesService : IDocumentReferencesService
    {
        /// <summary>
        /// Each handler must be non-null. Ensure.That(...).IsNotNull() throws ArgumentNullException
        /// naming the parameter, so a bad registration fails when the service is built rather than
        /// on the first call of that overload.
        /// </summary>
        public DocumentReferencesService(
            IGetAllReferencesQueryHandler getAllReferencesQueryHandler,
            IInsertReferenceCommandHandler insertReferenceCommandHandler,
            IInsertBookmarkCommandHandler insertBookmarkCommandHandler,
            IDeleteBookmarkCommandHandler deleteBookmarkCommandHandler,
            IRemoveOrphanedBookmarkReferencesCommandHandler removeOrphanedBookmarkReferencesCommandHandler)
        {
            Ensure.That(getAllReferencesQueryHandler, nameof(getAllReferencesQueryHandler)).IsNotNull();
            Ensure.That(insertReferenceCommandHandler, nameof(insertReferenceCommandHandler)).IsNotNull();
            Ensure.That(insertBookmarkCommandHandler, nameof(insertBookmarkCommandHandler)).IsNotNull();
            Ensure.That(deleteBookmarkCommandHandler, nameof(deleteBookmarkCommandHandler)).IsNotNull();
            Ensure.That(removeOrphanedBookmarkReferencesCommandHandler, nameof(removeOrphanedBookmarkReferencesCommandHandler)).IsNotNull();
            _getAllReferencesQueryHandler = getAllReferencesQueryHandler;
            _insertReferenceCommandHandler = insertReferenceCommandHandler;
            _insertBookmarkCommandHandler = insertBookmarkCommandHandler;
            _deleteBookmarkCommandHandler = deleteBookmarkCommandHandler;
            _removeOrphanedBookmarkReferencesCommandHandler = removeOrphanedBookmarkReferencesCommandHandler;
        }

        private readonly IGetAllReferencesQueryHandler _getAllReferencesQueryHandler;

        /// <summary>
        /// Returns the handler's read-only collection unchanged; whether it can be empty is up to
        /// the handler.
        /// </summary>
        public IReadOnlyCollection<IReference> Execute(GetAllReferencesQuery query)
        {
            return _getAllReferencesQueryHandler.Execute(query);
        }

        private readonly IInsertReferenceCommandHandler _insertReferenceCommandHandler;

        public void Execute(InsertReferenceCommand command)
        {
            _insertReferenceCommandHandler.Execute(command);
        }

        private readonly IInsertBookmarkCommandHandler _insertBookmarkCommandHandler;

        public void Execute(InsertBookmarkCommand command)
        {
            _insertBookmarkCommandHandler.Execute(command);
        }

        private readonly IDeleteBookmarkCommandHandler _deleteBookmarkCommandHandler;

        public void Execute(DeleteBookmarkCommand command)
        {
            _deleteBookmarkCommandHandler.Execute(command);
        }

        private readonly IRemoveOrphanedBookmarkReferencesCommandHandler _removeOrphanedBookmarkReferencesCommandHandler;

        /// <summary>
        /// The handler does the full scan and removal, and marks the current document dirty only
        /// when it finds orphaned reference fields.
        /// </summary>
        public void Execute(RemoveOrphanedBookmarkReferencesCommand command)
        {
            _removeOrphanedBookmarkReferencesCommandHandler.Execute(command);
        }
    }
}
