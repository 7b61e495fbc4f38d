/*
 * Code-behind for the delete-tags prompt; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace GalveRia.DeleteTagsPrompt
{
    internal sealed partial class DeleteTagsPromptView : UserControl
    {
        public DeleteTagsPromptView()
        {
            InitializeComponent();
        }
    }
}
