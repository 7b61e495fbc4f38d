/*
 * Describes an item being dragged in the taxonomy view. Visibility, cue text and cue action raise
 * change notifications through SetValue so the drag cue can update. The other properties are plain
 * values set by the code that starts the drag.
 */
using Common.ViewModelInfrastructure;
using TaxonomyData;

namespace Data
{
	public sealed class TaxonomyViewDragItem : NotifyPropertyChanged
	{
		private string _dragCueText;
		private TaxonomyViewDragCueAction _dragCueAction;
		private bool _isVisible = true;

		/// <summary>
		/// A shared name under which this drag item is identified.
		/// </summary>
		public static string Key = "TaxonomyViewDragItem";

		public XbrlPeriod TargetPeriod { get; set; }

		/// <summary>
		/// Starts with the localized "none" text rather than null.
		/// </summary>
		public string SecondaryTags { get; set; } = Data.Properties.Resources.TaxonomyViewDragItemNone;

		public bool UpdateValue { get; set; } = true;

		public TaxonomyNodeBase PrimaryTag { get; set; }

		public bool IsVisible
		{
			get => _isVisible;
			// SetValue updates the field and raises the change notification for bindings.
			set => SetValue(ref _isVisible, value);
		}

		public string DragCueText
		{
			get { return _dragCueText; }
			set => SetValue(ref _dragCueText, value);
		}

		public TaxonomyViewDragCueAction DragCueAction
		{
			get => _dragCueAction;
			set => SetValue(ref _dragCueAction, value);
		}
	}
}
