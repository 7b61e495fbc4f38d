/*
 * Hosts the mapping grid and commits its pending edit whenever the view model signals
 * CloseDropDown, so a choice made in a cell's drop-down reaches the row immediately.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Services.DimensionMappingService
{
    public partial class DimensionMappingView : UserControl
    {
        private DimensionMappingViewModel _dmVM;

        public DimensionMappingView()
        {
            InitializeComponent();
        }

        void _dmVM_CloseDropDown(object sender, System.EventArgs e)
        {
            HFMDimensionMappingGridView.CommitEdit();
        }

        /// <summary>
        /// The DataContext is read at Loaded time. If it is not a DimensionMappingViewModel, no
        /// subscription is made, and each further Loaded adds another handler.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _dmVM = this.DataContext as DimensionMappingViewModel;
            if (_dmVM != null)
            {
                _dmVM.CloseDropDown += _dmVM_CloseDropDown;
            }
        }
    }
}
