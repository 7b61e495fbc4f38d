/*
 * Inserts a named bookmark through the editor of the current document, after checking that the
 * command is not null.
 */
using Bookmarks.Services.CommandsAndQueries;
using Common.ServiceInfrastructure;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace Bookmarks.Services.Handlers
{
    internal sealed class InsertBookmarkCommandHandler : IInsertBookmarkCommandHandler
    {
        private readonly ICurrentDocumentEditorService _currentDocumentEditorService;

        public InsertBookmarkCommandHandler(ICurrentDocumentEditorService currentDocumentEditorService)
        {
            Ensure.That(currentDocumentEditorService, nameof(currentDocumentEditorService)).IsNotNull();

            _currentDocumentEditorService = currentDocumentEditorService;
        }

        public void Execute(InsertBookmarkCommand command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();

            // The target is whichever document is current in the editor service. The command's
            // DocumentId is not read here.
            _currentDocumentEditorService.CurrentDocumentEditor.InsertBookmark(command.BookmarkName);
        }
    }
}
