/*
 * Picks the add-axis list template by node type: dimensions, domain members and typed dimensions
 * each get a template without a flag or radio button.
 */
using System.Windows;
using System.Windows.Controls;
using TaxonomyData;

namespace GalveRia.TaxonomyExtension.ConfigureTable.Axes
{
	internal sealed class AddAxisViewDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// When the container is not a FrameworkElement, the null-conditional calls give null;
			// any other item type also gives null.
			var element = container as FrameworkElement;

			switch (item)
			{
				case DimensionNode dimension:
					{
						return element?.FindResource("DimensionWithoutFlagButtonTemplate") as DataTemplate;
					}
				case DomainMemberNode domain:
					{
						return element?.FindResource("DomainWithoutRadioButtonTemplate") as DataTemplate;
					}
				case TypedDimensionNode typedDimension:
					{
						return element?.FindResource("TypedDimensionWithoutFlagButtonTemplate") as DataTemplate;
					}
				default:
					{
						return null;
					}
			}
		}
	}
}
