using System.Collections.Generic;

namespace Data
{

	/// <summary>
	/// Event args for scroll to anchor event <see cref="IDocumentReviewViewModel"/>
	/// </summary>
	public class ScrollToAnchorEventArgs : System.EventArgs
	{
		public List<string> AnchorIds
		{
			get;
			set;
		}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollToAnchorEventArgs"/> class.
		/// </summary>
		public ScrollToAnchorEventArgs()
		{
			// Starts empty rather than null, so handlers can iterate without a check.
			this.AnchorIds = new List<string>();
		}
		#endregion
	}
}
