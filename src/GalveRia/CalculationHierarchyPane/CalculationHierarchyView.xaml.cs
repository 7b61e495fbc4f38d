/*
 * The parameterized constructor chains to the default one, so InitializeComponent runs before the
 * view model is assigned as DataContext.
 */
namespace GalveRia.CalculationHierarchyPane
{
    using System.Windows.Controls;

    internal sealed partial class CalculationHierarchyView : UserControl
    {
        public CalculationHierarchyView(CalculationHierarchyViewModel calculationHierarchyViewModel) : this() =>
            DataContext = calculationHierarchyViewModel;

        public CalculationHierarchyView()
        {
            InitializeComponent();
        }
    }
}
