using System;
using System.Windows.Data;
using System.Globalization;
using static Essbase.Enums;

namespace Essbase
{
    /// <summary>
    /// Конвертер типа отображения имени аналитики 
    /// </summary>
    public class EssbaseDisplayItemTypeConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация значения параметра
        /// </summary>
        /// <param name="value">Значение параметра</param>
        /// <param name="targetType">Тип целевого параметра</param>
        /// <param name="parameter">Параметр конвертера</param>
        /// <param name="culture">Культура</param>
        /// <returns>Результат конвертации</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;

            // The binding parameter must be text for an integer; a null parameter throws here.
            int parameterValue = System.Convert.ToInt32(parameter.ToString());
            // The bound value must read as a name or number of the display enum, or Enum.Parse
            // throws.
            EssbaseMemberSelectorControlDisplayItemsTypeEnum valueEnumParamter = (EssbaseMemberSelectorControlDisplayItemsTypeEnum)Enum.Parse(typeof(EssbaseMemberSelectorControlDisplayItemsTypeEnum), value.ToString());
            // True only for the option whose integer matches the parameter, which fits one radio
            // button per option.
            if (parameterValue == (int)valueEnumParamter)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Конвертация значения параметра назад
        /// </summary>
        /// <param name="value">Значение параметра</param>
        /// <param name="targetType">Тип целевого параметра</param>
        /// <param name="parameter">Параметр конвертера</param>
        /// <param name="culture">Культура</param>
        /// <returns>Результат конвертации</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unless a mapped checked option overrides it, the result is ShowNameAndAlias.
            EssbaseMemberSelectorControlDisplayItemsTypeEnum result = EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias;

            int parameterValue = System.Convert.ToInt32(parameter.ToString());
            bool valueBool = System.Convert.ToBoolean(value.ToString());
            // An unchecked button leaves the source as it is; the checked one sets it.
            if (!valueBool)
            {
                return Binding.DoNothing;
            }
            switch (parameterValue)
            {
                // Parameter 0 stands for ShowName and 1 for ShowNameAndAlias; other parameters
                // always give the default.
                case 0:
                    if (valueBool)
                    {
                        result = EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowName;
                    }
                    break;
                case 1:
                    if (valueBool)
                    {
                        result = EssbaseMemberSelectorControlDisplayItemsTypeEnum.ShowNameAndAlias;
                    }
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
