/*
 * Returns CalculationNodeEditDataTemplate for CalculationNode items and defers every other item to
 * the base selector's result. A node gets null if the property was never set.
 */
namespace GalveRia.CalculationHierarchyPane
{
    using System.Windows;
    using System.Windows.Controls;

    using Calculations.Contracts.Models;

    public class CalculationHierarchyItemEditTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CalculationNodeEditDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is CalculationNode))
            {
                return base.SelectTemplate(item, container);
            }

            return CalculationNodeEditDataTemplate;
        }
    }
}
