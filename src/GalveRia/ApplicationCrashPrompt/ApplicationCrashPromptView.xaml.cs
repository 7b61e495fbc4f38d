using System.Windows.Controls;

namespace GalveRia.ApplicationCrashPrompt
{
    /// <summary>
    /// Written plain: the view came without its XAML; it shows its view model's properties.
    /// </summary>
    public partial class ApplicationCrashPromptView : UserControl
    {
        public ApplicationCrashPromptView()
        {
            InitializeComponent();
        }
    }
}
