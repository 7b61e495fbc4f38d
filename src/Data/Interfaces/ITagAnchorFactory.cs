/*
 * Creates tag anchors for a document, with or without an explicit id, and clones anchors into
 * another document or under a new id.
 */
namespace Data.Interfaces
{
    using Common;

	public interface ITagAnchorFactory
	{
		ITagAnchor Create(IRatDocument document);
		ITagAnchor Create(string id, IRatDocument document);

		ITagAnchor Clone(ITagAnchor anchor);
		ITagAnchor Clone(ITagAnchor anchor, IRatDocument document);
		ITagAnchor Clone(ITagAnchor anchor, string newId);
    }
}
