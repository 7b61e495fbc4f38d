/*
 * Code-behind for a user control whose content comes from its XAML; the constructor only loads
 * that markup.
 */
using System.Windows.Controls;

namespace GalveRia.ValidationView
{
    /// <summary>
    /// Interaction logic for DisableTableRulesView.xaml
    /// </summary>
    public partial class DisableTableRulesView : UserControl
    {
        #region Constructors
        public DisableTableRulesView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
