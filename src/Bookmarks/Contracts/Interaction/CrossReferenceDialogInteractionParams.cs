/*
 * Dialog parameters whose one flag tells the cross-reference dialog whether notes are shown at
 * first.
 */
using Common.Interaction;

namespace Bookmarks.Contracts.Interaction
{
	public class CrossReferenceDialogInteractionParams : IInteractionParams
	{
		public bool DisplayNotesByDefault { get; set; }
	}
}
