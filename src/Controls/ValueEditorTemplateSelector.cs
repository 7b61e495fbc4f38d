/*
 * Holds four DataTemplate properties, assigned from markup or code, and returns the one that
 * matches a ValueEditorControl item's DataType. Date, Numeric, Enumeration and Text each have a
 * case. Any other DataType, or an item that is not a ValueEditorControl, gets null, and so does a
 * case whose property was never assigned.
 */
using System.Windows;
using System.Windows.Controls;
using Data.Enums;

namespace Controls
{
    /// <summary>
    /// Picks the editor template that matches the data type of a value editor
    /// </summary>
    internal sealed class ValueEditorTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DateTimeTemplate { get; set; }

        public DataTemplate EnumTemplate { get; set; }

        public DataTemplate NumericTemplate { get; set; }

        public DataTemplate TextTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only the item decides; the container is not used.
            var editor = item as ValueEditorControl;
            if (editor == null)
            {
                return null;
            }

            switch (editor.DataType)
            {
                case DataType.Date:
                    return DateTimeTemplate;
                case DataType.Numeric:
                    return NumericTemplate;
                case DataType.Enumeration:
                    return EnumTemplate;
                case DataType.Text:
                    return TextTemplate;
                default:
                    return null;
            }
        }
    }
}
