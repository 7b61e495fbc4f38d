using System;
using System.Windows;
using System.Windows.Controls;
using Data.Enums;
using GalveRia.TagsPaneView;

namespace GalveRia
{
    /// <summary>
    /// Template selector based upon data type
    /// </summary>
    public class ValueCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or Sets the Date Template
        /// </summary>
        public DataTemplate DateTemplate { get; set; }

        /// <summary>
        /// Gets or sets the NumericTemplate.
        /// </summary>
        public DataTemplate NumericTemplate { get; set; }

        /// <summary>
        /// Gets or sets the EnumTemplate.
        /// </summary>
        public DataTemplate EnumTemplate { get; set; }

        /// <summary>
        /// Gets or sets the TextTemplate.
        /// </summary>
        public DataTemplate TextTemplate { get; set; }

        /// <summary>
        /// Gets or sets the QNameTemplate.
        /// </summary>
        public DataTemplate QNameTemplate { get; set; }

        /// <summary>
        /// Gets or sets the NotSetTemplate.
        /// </summary>
        public DataTemplate NotSetTemplate { get; set; }

        /// <summary>
        /// Select the template based upon data type
        /// </summary>
        /// <param name="item">The item</param>
        /// <param name="container">The DependencyObject</param>
        /// <returns>The DataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Every DataType value needs a case here; a value with no case throws, rather than
            // falling back to NotSet.
            switch (GetDataType(item))
            {
                case DataType.Date:
                    return DateTemplate;
                case DataType.Numeric:
                    return NumericTemplate;
                case DataType.Enumeration:
                    return EnumTemplate;
                case DataType.Text:
                    return TextTemplate;
                case DataType.QName:
                    return QNameTemplate;
                case DataType.NotSet:
                    return NotSetTemplate;
                default:
                    throw new ArgumentException("Unknown named constant in DataType");
            }
        }

        /// <summary>
        /// Determines the data type the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The data type</returns>
        private DataType GetDataType(object item)
        {
            // Row view models report their own type; a bare DataType value is also accepted so
            // that a template can be chosen for a type alone.
            if (item is TagsPaneContainerRowViewModel container)
                return container.DataType;

            if (item is DataType type)
                return type;

            // Any other item, null included, gets the NotSet template instead of raising an
            // exception.
            return DataType.NotSet;
        }
    }
}
