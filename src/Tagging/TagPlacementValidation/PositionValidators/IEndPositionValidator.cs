/*
 * Marker interface: it adds no members to IEdgePositionValidator, only a distinct type.
 */
namespace Tagging.TagPlacementValidation.PositionValidators
{
	internal interface IEndPositionValidator : IEdgePositionValidator
	{
	}
}
