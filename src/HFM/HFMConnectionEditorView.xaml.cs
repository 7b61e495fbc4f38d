using System.Windows.Controls;

namespace HFM
{
	/// <summary>
	/// Interaction logic for HFMConnectionEditorView.xaml
	/// </summary>
	public partial class HFMConnectionEditorView : UserControl
	{
		public HFMConnectionEditorView()
		{
			// Loads the XAML markup for this control.
			this.InitializeComponent();
		}
	}
}
