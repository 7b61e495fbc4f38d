/*
 * Checks a single document position and answers with a plain boolean.
 */
using Telerik.Windows.Documents;

namespace Tagging.TagPlacementValidation.PositionValidators
{
	internal interface IEdgePositionValidator
	{
		bool Validate(DocumentPosition position);
	}
}
