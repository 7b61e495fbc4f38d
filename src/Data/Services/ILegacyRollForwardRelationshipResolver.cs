/*
 * Sets roll-forward relationships on a whole document in one call.
 */
namespace Data.Services
{
	using Data.Interfaces;

	public interface ILegacyRollForwardRelationshipResolver
	{
		void SetRelationships(IRatDocument document);
	}
}
