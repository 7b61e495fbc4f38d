/*
 * Code-behind for the single-adaptor configuration view; the constructor only calls
 * InitializeComponent, which loads the layout and bindings declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

using Data;
using DataAdaptors.Common;

namespace HFM
{
    /// <summary>
    /// Interaction logic for HFMDataAdaptorConfigurationView.xaml
    /// </summary>
    public partial class HFMDataAdaptorConfigurationView : UserControl
    {
        public HFMDataAdaptorConfigurationView()
        {
            InitializeComponent();
        }
    }
}
