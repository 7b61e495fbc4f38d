/*
 * Creates tags for fixed- or free-format documents and clones them, optionally under a new id and
 * anchor id.
 */
namespace Data.Interfaces
{
	public interface IXbrlTagFactory
	{
		IXbrlTag Clone(IXbrlTag tag);
		IXbrlTag Clone(IXbrlTag tag, string newId);
		IXbrlTag Clone(IXbrlTag tag, string newId, string anchorId);

		IXbrlTag Create(string tagId, bool isFixedFormatDocument);
	}
}
