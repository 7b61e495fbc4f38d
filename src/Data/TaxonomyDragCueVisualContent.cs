/*
 * Holds the drag cue action and tooltip text, starting as NotSet with empty text.
 */
namespace Data
{
	public class TaxonomyDragCueVisualContent
	{
		public TaxonomyViewDragCueAction Action { get; set; }
		public string DragCueTooltipText { get; set; }

		public TaxonomyDragCueVisualContent()
		{
			Action = TaxonomyViewDragCueAction.NotSet;
			DragCueTooltipText = string.Empty;
		}
	}
}
