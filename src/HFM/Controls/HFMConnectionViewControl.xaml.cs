/*
 * Code-behind for a XAML user control whose constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;

namespace HFM.Controls
{
    public partial class HFMConnectionViewControl
    {
        public HFMConnectionViewControl()
        {
            this.InitializeComponent();
        }
    }
}
