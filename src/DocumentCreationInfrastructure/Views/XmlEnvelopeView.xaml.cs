/*
 * Code-behind for the XML envelope control; it only loads its markup.
 */
using System.Windows.Controls;

namespace DocumentCreationInfrastructure.Views
{
    public partial class XmlEnvelopeView : UserControl
    {
        public XmlEnvelopeView() => InitializeComponent();
    }
}
