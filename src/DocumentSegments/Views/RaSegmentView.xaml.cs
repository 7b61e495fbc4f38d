using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentView.xaml.
    /// </summary>
    internal sealed partial class RaSegmentView : UserControl
    {
        /// <summary>
        /// Loads the segment layout declared in XAML.
        /// </summary>
        public RaSegmentView()
        {
            this.InitializeComponent();
        }
    }
}
