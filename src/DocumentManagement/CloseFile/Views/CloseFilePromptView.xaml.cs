/*
 * Code-behind for the close prompt view; it only loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace DocumentManagement.CloseFile.Views
{
    /// <summary>
    /// Interaction logic for CloseFilePromptView.xaml
    /// </summary>
    internal sealed partial class CloseFilePromptView : UserControl
    {
        public CloseFilePromptView()
        {
            InitializeComponent();
        }
    }
}
