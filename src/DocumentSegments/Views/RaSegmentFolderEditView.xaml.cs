using System.Windows.Controls;

namespace DocumentSegments.Views
{
    /// <summary>
    /// Interaction logic for RaSegmentFolderEditView.xaml.
    /// </summary>
    internal sealed partial class RaSegmentFolderEditView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RaSegmentFolderEditView"/> class.
        /// </summary>
        public RaSegmentFolderEditView()
        {
            // Must run before the control is shown, otherwise named XAML elements stay null.
            this.InitializeComponent();
        }
    }
}
