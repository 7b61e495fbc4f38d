/*
 * Lists bookmark marker kinds: none, a brace, or a bar.
 */
namespace Services.Presentation.Contracts
{
    public enum BookmarkMarkerType
    {
        None,
        Brace,
        Bar
    }
}
