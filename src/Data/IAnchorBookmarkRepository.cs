namespace Data
{
    /// <summary>
    /// The bookmarks of a document that anchor tags.
    /// </summary>
    public interface IAnchorBookmarkRepository : IBookmarkRepository
    {
    }
}
