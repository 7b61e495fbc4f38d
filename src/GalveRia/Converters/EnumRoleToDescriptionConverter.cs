/*
 * Displays an enum value by the description EnumHelper gives for it, and maps edited text back to
 * an enum value.
 */
using System;
using System.Windows.Data;
using Common.Helpers;

namespace GalveRia.Converters
{
   public class EnumRoleToDescriptionConverter : IValueConverter
   {
      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         string returnName = string.Empty;
         // Values that are not enums, null included, give an empty string.
         System.Enum enumValue = value as System.Enum;

         if (enumValue != null)
         {
            returnName = EnumHelper.GetDescription(enumValue);
         }

         return returnName;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         string source = value.ToString();
         string toBeOutput = string.Empty;
         // Spaces are dropped, so a description such as "Some Role" becomes "SomeRole" and parses
         // as a member name, ignoring case; targetType must be an enum type and the joined text
         // must name one of its members, or Enum.Parse throws.
         foreach (string phase in source.Split(' '))
         {
            toBeOutput += phase;
         }
         return Enum.Parse(targetType, toBeOutput.ToString(), true);
      }


      #endregion
   }
}
