/*
 * XAML markup extension that turns an enum type into an array of value and description pairs. The
 * constructor rejects null, and the EnumType setter accepts only enums or nullable enums.
 * ProvideValue then builds one EnumerationMember for each value returned by Enum.GetValues.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace Common.MarkupExtensions
{
    public class EnumerationMember
    {
        public string Description { get; set; }

        public object Value { get; set; }
    }

    public class EnumerationExtension : MarkupExtension
    {
        public EnumerationExtension(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");

            EnumType = enumType;
        }

        private Type _enumType;

        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                // Assigning the same type again returns early and skips the enum check.
                if (_enumType == value)
                    return;

                // Nullable enums pass the check, and their underlying enum type is stored and later
                // handed to Enum.GetValues.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = enumType;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Values come in Enum.GetValues order and are boxed as object, so one member type
            // serves any enum.
            return Enum.GetValues(EnumType).OfType<object>().Select(enumValue => new EnumerationMember
            {
                Value = enumValue, Description = GetDescription(enumValue)
            }).ToArray();
        }
        
        private string GetDescription(object enumValue)
        {
            // Looks up the field named by the value's text. A member Red marked
            // [Description("Bright red")] yields "Bright red", while an unmarked one yields "Red".
            var descriptionAttribute =
                EnumType.GetField(enumValue.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                    .FirstOrDefault() as System.ComponentModel.DescriptionAttribute;

            if (descriptionAttribute == null)
            {
                return enumValue.ToString();
            }

            return descriptionAttribute.Description;
        }
    }
}
