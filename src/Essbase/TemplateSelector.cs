/*
 * Chooses a WPF data template per item: a configuration row with a static dimension gets the text
 * box template, and everything else gets the member selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Essbase
{
    public class TemplateSelector : DataTemplateSelector
    {
        public DataTemplate EssbaseMemberSelectorControlTemplate { get; set; }

        public DataTemplate TextBoxControlTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            bool isStaticDimension = false;

            // Exact type match, so subclasses get the member selector. A null item throws on
            // GetType.
            if (item.GetType() == typeof(EssbaseDataAdaptorConfigurationRowViewModel))
            {
                isStaticDimension = (item as EssbaseDataAdaptorConfigurationRowViewModel).DimensionInfo.IsStaticDimension;
            }

            return isStaticDimension ? TextBoxControlTemplate : EssbaseMemberSelectorControlTemplate;
        }
    }
}
