namespace Bookmarks.Contracts
{
    /// <summary>
    /// Removes the references left without their bookmark.
    /// </summary>
    public interface IDocumentReferencesService
    {
        void Execute(RemoveOrphanedBookmarkReferencesCommand command);
    }
}
