/*
 * Builds short, plain, full and suggested names for tag anchors in a document; short and suggested
 * names take the anchor object, while plain and full names take only its id.
 */
using Data;

namespace Services.Contracts
{
    public interface ITagAnchorNamingService
    {
        string GetTagAnchorShortName (ITagAnchor tagAnchor, IRatDocument document);

        string GetTagAnchorName (string tagAnchorId, IRatDocument document);

        string GetTagAnchorFullName (string tagAnchorId, IRatDocument document);

        string GetTagAnchorSuggestedName (ITagAnchor tagAnchor, IRatDocument document);
    }
}
