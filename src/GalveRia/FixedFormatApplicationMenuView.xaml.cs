/*
 * Code-behind for a backstage menu view that sizes the New item's panel from the backstage width
 * and has the bound view model cancel grid edits whenever the backstage is shown or hidden.
 */
using Microsoft.Win32;
using Controls.TableEditor;
using GalveRia.UIControls;
using System.Windows;
using System.Windows.Controls;

namespace GalveRia
{
    /// <summary>
    /// Interaction logic for FixedFormatApplicationMenuView.xaml
    /// </summary>
    public partial class FixedFormatApplicationMenuView : UserControl
    {
        public FixedFormatApplicationMenuView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A backstage 1000 wide gives the panel a width of 810.
        /// </summary>
        void BackStage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (this.ApplicationMenuView_New_RadRibbonBackstageItem.Content as StackPanel).Width = e.NewSize.Width - 190;
        }

        /// <summary>
        /// Does nothing when DataContext is not an ApplicationMenuViewModel.
        /// </summary>
        private void ApplicationMenuView_BackStage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var model = DataContext as ApplicationMenuViewModel;
            model?.RaiseCancelGridEdits();
        }
    }
}
