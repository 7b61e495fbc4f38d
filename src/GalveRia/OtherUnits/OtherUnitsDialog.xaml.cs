using System.Windows;
using EnsureThat;

namespace GalveRia.OtherUnits
{
    /// <summary>
    /// The Other Units dialog: the document's non-monetary units, shown and edited through
    /// <see cref="OtherUnitsViewModel"/>.
    /// </summary>
    public partial class OtherUnitsDialog : Window
    {
        public OtherUnitsDialog(OtherUnitsViewModel otherUnitsViewModel)
        {
            Ensure.That(otherUnitsViewModel, nameof(otherUnitsViewModel)).IsNotNull();

            InitializeComponent();
            DataContext = otherUnitsViewModel;
        }
    }
}
