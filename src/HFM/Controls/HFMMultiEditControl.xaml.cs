/*
 * Links this control to a MultiAdaptorConfigurationViewModel held in its DataContext. A data
 * context change hands the view model this control as its View, and grid selection changes are
 * passed to that view model.
 */
using Telerik.Windows.Controls;
using System.Windows.Controls;


namespace HFM.Controls
{
    public partial class HFMMultiEditControl
    {
        public HFMMultiEditControl()
        {
            this.InitializeComponent();
        }

        private void HFMMultiAdaptorGridView_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            MultiAdaptorConfigurationViewModel vModel = (this.DataContext as MultiAdaptorConfigurationViewModel);

            if (vModel != null)
            {
                // The sender arrives here as null if it is not a RadGridView.
                vModel.RaiseSelectionChanged(sender as RadGridView);
            }

        }

        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            MultiAdaptorConfigurationViewModel vModel = (this.DataContext as MultiAdaptorConfigurationViewModel);
            if (vModel != null)
            {
                vModel.View = this;
            }

        }
    }
}
