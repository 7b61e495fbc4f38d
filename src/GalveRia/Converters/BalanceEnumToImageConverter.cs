/*
 * Turns bound values into what WPF views show: image paths from enum values, Visibility from
 * booleans or tag types, text from booleans and dates, and a boolean from matching text. Each
 * converter works alone and keeps no state beyond its settable properties, which must be in place
 * before the binding converts. Image paths join a resource folder with a file name. A value that
 * matches no case yields null, a fallback file or just the folder. ConvertBack in
 * DateToStringConverter and BooleanToStringConverter maps values back; the other ConvertBack
 * methods written in this file return null or throw.
 */
using System;
using System.Globalization;
using Common.Converters;
using TaxonomyData.Enums;

namespace GalveRia.Converters
{
    /// <summary>
    /// Converts a <see cref="BalanceType"/> value to the path of its image.
    /// </summary>
    /// <seealso cref="ValueConverterBase{GalveRia.Converters.BalanceEnumToImageConverter}" />
    internal sealed class BalanceEnumToImageConverter : ValueConverterBase<BalanceEnumToImageConverter>
    {
        /// <summary>
        /// Folder prefix joined to a file name, e.g. Credit gives
        /// "/GalveRia.Professional;component/Images/Small/Credit.png".
        /// </summary>
        private const string ImageFolderUri = "/GalveRia.Professional;component/Images/Small/";

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed BalanceType matches; strings and other types return null.
            if (value is BalanceType balanceType)
            {
                // A BalanceType outside the three cases leaves the switch and also returns null.
                switch (balanceType)
                {
                    case BalanceType.NotApplicable:
                        return ImageFolderUri + "Not Applicable.png";
                    case BalanceType.Credit:
                        return ImageFolderUri + "Credit.png";
                    case BalanceType.Debit:
                        return ImageFolderUri + "Debit3.png";
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Works with any value type whose text matches, e.g. value 5 with parameter "5" gives true,
    /// while 5 with "05" gives false.
    /// </summary>
    public class DataTypeToBooleanConverter : ValueConverterBase<DataTypeToBooleanConverter>
    {
        #region Implementation of IValueConverter

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares string forms, so the parameter can be given as text in XAML; a null value
            // or parameter throws.
            return value.ToString() == parameter.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Drops the first eight characters; a string shorter than eight throws.
    /// </summary>
    public class CurrencyIsoSeparatorConverter : System.Windows.Data.IValueConverter
    {
        public bool UseLargeImage { get; set; }

        #region Members of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws for any value that is not a string, and a null string throws in
            // Substring.
            string str = (string)value;
            // Keeps everything from index 8, e.g. "ABCDEFGHrest" gives "rest"; an eight-character
            // string gives an empty string.
            return str.Substring(8, str.Length - 8);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws on the way back, so a binding using this must not write to its source.
            throw new NotSupportedException();
        }

        #endregion
    }

    public class BooleanToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Swaps the mapping: when set, true collapses and false or null shows; when unset, true
        /// shows and false or null collapses.
        /// </summary>
        public bool TrueIsCollapsed { get; set; }

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value counts as false.
            System.Windows.Visibility result = TrueIsCollapsed ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            if (value != null)
            {
                // Any value whose text is not "True" or "False" throws.
                if (bool.Parse(value.ToString()))
                {
                    // Reached only when the text parses as true; bool.Parse ignores case, so the
                    // string "true" counts like the boolean.
                    result = TrueIsCollapsed ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back gives the binding nothing usable.
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Declares the source and target types to WPF tooling; the conversion itself does not check
    /// them.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(Data.TagType), typeof(System.Windows.Visibility))]
    public class BlockTagTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The one tag that shows the element; every other tag collapses it.
        /// </summary>
        public Data.TagType TagType { get; set; }

        #region Members of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = System.Windows.Visibility.Collapsed;
            // The unboxing cast throws for any value that is not a TagType.
            if ((Data.TagType)value == TagType)
            {
                visible = System.Windows.Visibility.Visible;
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    public class DimensionStateToImageConverter : System.Windows.Data.IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var imageName = new System.Text.StringBuilder();
            // The switch below appends the flag file, e.g. "validating" parses to Validating and
            // gives ".../TaxonomyView/Status Flag Yellow.png". A null value throws in ToString
            // before parsing.
            imageName.Append("/GalveRia.Professional;component/Images/TaxonomyView/");
            // Parsed from the string form ignoring case; an unknown name throws, and a state
            // without a case yields only the folder path.
            switch ((TaxonomyData.DimensionState)Enum.Parse(typeof(TaxonomyData.DimensionState), value.ToString(), true))
            {
                case TaxonomyData.DimensionState.NotValidated:
                    imageName.Append("Status Flag Red.png");
                    break;
                case TaxonomyData.DimensionState.Validating:
                    imageName.Append("Status Flag Yellow.png");
                    break;
                case TaxonomyData.DimensionState.OK:
                    imageName.Append("Status Flag Green.png");
                    break;
            }
            return imageName.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    public class BorderStyleToImageConverter : System.Windows.Data.IValueConverter
    {
        #region Members of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var imageName = new System.Text.StringBuilder();
            // The unboxing cast below throws for anything that is not a TableBorderStyle,
            // including null. File names keep their spaces, e.g. InsideHorizontal gives
            // ".../TableBorderIcons/inside horizontal.png".
            imageName.Append("/GalveRia.Professional;component/Images/TableBorderIcons/");
            // Unknown styles fall back to the "all" icon.
            switch ((Data.TableBorderStyle)value)
            {
                case Data.TableBorderStyle.All:
                    imageName.Append("all.png");
                    break;
                case Data.TableBorderStyle.Bottom:
                    imageName.Append("bottom.png");
                    break;
                case Data.TableBorderStyle.Inside:
                    imageName.Append("inside.png");
                    break;
                case Data.TableBorderStyle.InsideHorizontal:
                    imageName.Append("inside horizontal.png");
                    break;
                case Data.TableBorderStyle.InsideVertical:
                    imageName.Append("inside vertical.png");
                    break;
                case Data.TableBorderStyle.Left:
                    imageName.Append("left.png");
                    break;
                case Data.TableBorderStyle.None:
                    imageName.Append("none.png");
                    break;
                case Data.TableBorderStyle.Outside:
                    imageName.Append("outside.png");
                    break;
                case Data.TableBorderStyle.Right:
                    imageName.Append("right.png");
                    break;
                case Data.TableBorderStyle.ThickBottom:
                    imageName.Append("thick bottom.png");
                    break;
                case Data.TableBorderStyle.Top:
                    imageName.Append("top.png");
                    break;
                case Data.TableBorderStyle.TopAndBottom:
                    imageName.Append("top and bottom.png");
                    break;
                case Data.TableBorderStyle.TopAndThickBottom:
                    imageName.Append("top and thick bottom.png");
                    break;
                default:
                    imageName.Append("all.png");
                    break;
            }
            return imageName.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    public class DateToStringConverter : System.Windows.Data.IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object returnValue = null;
            if (value != null)
            {
                // For any target other than DateTime? a DateTime is formatted as an invariant
                // short date, e.g. 03/15/2024.
                if (targetType != typeof(DateTime?))
                {
                    // A boxed DateTime passes this test, since a nullable boxes as its underlying
                    // value; any other type leaves the result null.
                    if (value is DateTime?)
                    {
                        DateTime? nullableDateTimeValue = (DateTime?)value;
                        // Value cannot fail here because the null case was ruled out above.
                        DateTime date = nullableDateTimeValue.Value;
                        returnValue = date.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    try
                    {
                        // A non-string or an empty string going to DateTime? leaves the result
                        // null.
                        if (value is string && !string.IsNullOrEmpty(value.ToString()))
                        {
                            // Going to DateTime? a string is normalised to the invariant short
                            // date text; text that does not parse passes through as is.
                            returnValue = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern);
                        }
                    }
                    catch (FormatException)
                    {
                        returnValue = value.ToString();
                    }
                }
            }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Converting back to text keeps only the date, e.g. 15 March 2024 14:30 becomes
                // "03/15/2024".
                if (targetType == typeof(string))
                {
                    // Only the date part is kept; the value must be a DateTime.
                    DateTime date = (DateTime)value;
                    return date.Date.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
                }
                else
                {
                    DateTime result = DateTime.MinValue;
                    // TryParse uses the current culture here.
                    if (!DateTime.TryParse(value.ToString(), out result))
                    {
                        // A failed TryParse leaves result at DateTime.MinValue, so this branch
                        // returns the text "01/01/0001" rather than a DateTime.
                        return result.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
                    }
                    // A parsed value goes back as a DateTime with its time of day kept.
                    return result;
                }
            }
            // A null value converts back to null whatever the target type.
            return null;
        }

        #endregion
    }

    public class BooleanToStringConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// When set, "True" becomes "False" and the reverse; a value that is not a boolean throws.
        /// </summary>
        public bool InvertValue { get; set; }

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws here; without InvertValue any text passes through, whether it is
            // a boolean or not.
            string returnString = value.ToString();
            if (InvertValue)
            {
                returnString = (!bool.Parse(returnString)).ToString();
            }
            return returnString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = bool.Parse(value.ToString());
            // The same inversion undoes Convert, e.g. with InvertValue a true source shows
            // "False", and "False" converts back to true.
            return InvertValue ? !result : result;
        }

        #endregion
    }
}
