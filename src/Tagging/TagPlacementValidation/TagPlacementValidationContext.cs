/*
 * Names the two placement validation contexts; each member carries a localizable description key.
 */
using Data;

namespace Tagging.TagPlacementValidation
{
	internal enum TagPlacementValidationContext
	{
		[LocalizableDescription("TagPlacementValidationSelectionContext")]
		TagInsertion,
		[LocalizableDescription("TagPlacementValidationTagContext")]
		TagValidation
	}
}
