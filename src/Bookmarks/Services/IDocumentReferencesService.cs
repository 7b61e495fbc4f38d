using System.Collections.Generic;
using Bookmarks.Models;
using Bookmarks.Services.CommandsAndQueries;

namespace Bookmarks.Services
{
    /// <summary>
    /// Reads the document's references and inserts and deletes bookmarks and references, each
    /// through its own handler.
    /// </summary>
    internal interface IDocumentReferencesService : Contracts.IDocumentReferencesService
    {
        IReadOnlyCollection<IReference> Execute(GetAllReferencesQuery query);

        void Execute(InsertReferenceCommand command);

        void Execute(InsertBookmarkCommand command);

        void Execute(DeleteBookmarkCommand command);
    }
}
