/*
 * Maps a user-type label to an icon path by comparing the value's string form with three resource
 * strings. A value matching none yields just the folder path with no file name.
 */
namespace GalveRia.Converters {
    using System;
    using System.Text;
    using System.Windows.Data;
    using System.Globalization;
    using GalveRia.Properties;

    /// <summary>
    /// Returns the path to the type of user or user group.
    /// </summary>
    public class UserGroupTypeToImageConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            StringBuilder builder = new StringBuilder();
            builder.Append("/GalveRia.Professional;component/Images/Small/");
            String userType = value.ToString();

            // Each test appends independently, so if two resource strings were equal both file
            // names would be concatenated.
            if (userType == Resources.UserGroupAssignmentViewModelUserText) builder.Append("User Business Male.png");
            if (userType == Resources.UserGroupAssignmentViewModelUserGroupText) builder.Append("User Group Business.png");
            if (userType == Resources.UserGroupAssignmentViewModelInvalidUserGroupType) builder.Append("Symbol Error.png");

            return builder.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Returns null instead of throwing, so two-way bindings silently write nothing back.
            return null;
        }

    }
}
