/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalveRia.CreateSubtotalsDialog
{
    /// <summary>
    /// Interaction logic for CreateSubtotalsView.xaml
    /// </summary>
    public partial class CreateSubtotalsView : UserControl
    {
        #region Constructor

        public CreateSubtotalsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
