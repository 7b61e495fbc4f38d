namespace RecentDocuments.Contracts
{
    /// <summary>
    /// The recent documents and places list that the application menu shows.
    /// </summary>
    public interface IRecentDocumentsAndPlacesViewModel
    {
    }
}
