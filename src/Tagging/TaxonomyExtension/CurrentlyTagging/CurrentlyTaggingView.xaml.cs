/*
 * Code-behind for the currently-tagging view; it only builds the XAML-defined content.
 */
namespace Tagging.TaxonomyExtension.CurrentlyTagging
{
    using System.Windows.Controls;

    public partial class CurrentlyTaggingView : UserControl
    {
		#region Constructors and Destructors

		public CurrentlyTaggingView()
		{
			InitializeComponent();
		}

		#endregion
	}
}
