using System.Windows.Controls;

namespace GalveRia.ContentSuppression
{
    /// <summary>
    /// Written plain: the view came without its XAML; it shows its view model's properties.
    /// </summary>
    public partial class SelectSuppressionRuleDialogView : UserControl
    {
        public SelectSuppressionRuleDialogView()
        {
            InitializeComponent();
        }
    }
}
