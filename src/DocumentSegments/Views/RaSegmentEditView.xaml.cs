using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentEditView.xaml.
    /// </summary>
    internal sealed partial class RaSegmentEditView : UserControl
    {
        /// <summary>
        /// Loads the segment edit layout declared in XAML.
        /// </summary>
        public RaSegmentEditView()
        {
            this.InitializeComponent();
        }
    }
}
