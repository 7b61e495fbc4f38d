/*
 * Code-behind for the prompt's user control; its constructor only loads the XAML layout, and the
 * bound view model carries the behaviour.
 */
using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls;

namespace GalveRia.CreateTemplatePrompt
{
    /// <summary>
    /// Interaction logic for CreateTemplatePromptView.xaml
    /// </summary>
    public partial class CreateTemplatePromptView : UserControl
    {
        #region Constructor

        public CreateTemplatePromptView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
