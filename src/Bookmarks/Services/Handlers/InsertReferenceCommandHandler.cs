/*
 * Inserts a cross-reference field pointing to a bookmark in the current document. The requested
 * name is resolved against the document's bookmarks, first as given and then with the note prefix
 * added. The references service then inserts a PAGEREF or REF field for the resolved name.
 */
using Bookmarks.Services.CommandsAndQueries;
using Bookmarks.ViewModels;
using Common.Helpers;
using Common.ServiceInfrastructure;
using EnsureThat;
using Services.Contracts.CurrentDocument;

namespace Bookmarks.Services.Handlers
{
    internal sealed class InsertReferenceCommandHandler : IInsertReferenceCommandHandler
    {
        private readonly IManageReferencesService _manageReferencesService;
        private readonly ICurrentDocumentService _currentDocumentService;

        public InsertReferenceCommandHandler(IManageReferencesService manageReferencesService,
            ICurrentDocumentService currentDocumentService)
        {
            // A missing dependency throws here, at construction, rather than on the first Execute.
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(manageReferencesService, nameof(manageReferencesService)).IsNotNull();

            _manageReferencesService = manageReferencesService;
            _currentDocumentService = currentDocumentService;
        }

        public void Execute(InsertReferenceCommand command)
        {
            Ensure.That(command, nameof(command)).IsNotNull();

            // The current document is read on each call, so the lookup uses whichever document is
            // current when the command runs.
            var currentDocument = _currentDocumentService.CurrentDocument;
            // The name is accepted either as a plain bookmark or as a note name that gets the note
            // prefix; otherwise nothing is inserted.
            var bookmarkName = currentDocument.ContentBookmarks.Contains(command.ReferenceName)
                ? command.ReferenceName
                : NoteNameHelper.ToAnnotationRangeName(command.ReferenceName);
            if (!currentDocument.ContentBookmarks.Contains(bookmarkName))
                return;
            // The resolved, possibly prefixed name is passed on, so a note reference targets its
            // stored bookmark rather than the display name.
            CreateReferenceField(bookmarkName, command.ReferenceData);
        }
        
        private void CreateReferenceField(string bookmarkName, ReferenceData referenceData)
        {
            // Page-number references become PAGEREF fields; every other choice becomes REF.
            _manageReferencesService.InsertCrossReference(bookmarkName, referenceData == ReferenceData.PageNumber ? "PAGEREF" : "REF");
        }
    }
}
