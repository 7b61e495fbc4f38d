/*
 * Converts between a display-item enum value and the checked state of a button, where the
 * converter parameter holds that button's integer. Convert yields true only when the parameter
 * equals the enum value's integer. ConvertBack maps a checked button's parameter back to an enum
 * member.
 */
using System;
using System.Windows.Data;
using HFM.Helpers;
using System.Windows;

namespace HFM.Converters
{
    public class HFMDisplayItemTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isChecked = false;

            // The parameter must be non-null and read as an integer, or this throws; for example,
            // "1" yields 1.
            int displayItemType = System.Convert.ToInt32(parameter.ToString());

            // The value's text is parsed as an enum name or number, so a null value throws.
            Enums.HFMMemberSelectorControlDisplayItemsTypeEnum showDispItemsTypeEnumValue = (Enums.HFMMemberSelectorControlDisplayItemsTypeEnum)Enum.Parse(typeof(Enums.HFMMemberSelectorControlDisplayItemsTypeEnum), value.ToString());

            if (displayItemType == (int)showDispItemsTypeEnumValue)
            {
                isChecked = true;
            }
            else
            {
                isChecked = false;
            }

            return isChecked;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A checked button with an unknown parameter yields ShowNameAndDescription.
            Enums.HFMMemberSelectorControlDisplayItemsTypeEnum result = Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;

            int displayItemType = System.Convert.ToInt32(parameter.ToString());
            // The value is read through its text, so it must read as True or False, ignoring case,
            // or this throws.
            bool isChecked = System.Convert.ToBoolean(value.ToString());
            // An unchecked button leaves the source as it is; the checked one sets it.
            if (!isChecked)
                return Binding.DoNothing;

            switch (displayItemType)
            {
                case 0:
                    if (isChecked)
                        result = Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowName;
                    break;
                case 1:
                    if (isChecked)
                        result = Enums.HFMMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndDescription;
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
