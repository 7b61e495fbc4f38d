/*
 * Whenever the DataContext becomes a CopyDataAdaptorsViewModel, passes it the list box so the view
 * model can read the user's selection directly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace GalveRia.CopyDataAdaptorsDialog
{
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    sealed partial class CopyDataAdaptorsView
    {
        public CopyDataAdaptorsView()
        {
            InitializeComponent();
        }

        void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var selectSourceTablesViewModel = DataContext as CopyDataAdaptorsViewModel;

            // A null or other DataContext is ignored, and no list box reference is passed.
            if (selectSourceTablesViewModel != null)
            {
                selectSourceTablesViewModel.ListBox = AvailableTablesListBox;
            }
        }
    }
}
