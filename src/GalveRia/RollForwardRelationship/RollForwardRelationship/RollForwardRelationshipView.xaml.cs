/*
 * Code-behind that only loads the XAML-defined roll-forward relationship view.
 */
using System.Windows.Controls;

namespace GalveRia.RollForwardRelationship.RollForwardRelationship
{
    internal partial class RollForwardRelationshipView
    {
        public RollForwardRelationshipView()
        {
            InitializeComponent();
        }
    }
}
