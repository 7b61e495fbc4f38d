/*
 * Formats a mapping pair for display, passing the document value and the adaptor value to a
 * resource format string.
 */
using System;
using Services.Contracts.Mapping;

namespace DataAdaptors.Common.Data
{
    public static class MappedMember
    {
        public static string EmptyValue => "-";
        public static string Icon => "pack://application:,,,/GalveRia.DataAdaptors.Common;component/Images/Compass.png";

        public static string GetDisplayText(MappedValue value)
        {
            return GetDisplayText(value, x => x);
        }

        public static string GetDisplayText(MappedValue value, Func<string, string> getLabel)
        {
            // A null or empty adaptor value shows as EmptyValue and is never passed to getLabel.
            string adaptorValue = string.IsNullOrEmpty(value.AdaptorValue) ? EmptyValue : getLabel(value.AdaptorValue);
            return string.Format(Properties.Resources.MappingMemberFormat, value.DocumentValue, adaptorValue);
        }
    }
}
