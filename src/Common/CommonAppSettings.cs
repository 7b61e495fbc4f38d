/*
 * Declares the common application settings, which are loaded once through the base class's Current
 * property. Also caches CultureInfo objects by name: each culture is created on its first request
 * and shared after that, with its negative number pattern switched to 1 when the format can still
 * be changed.
 */
using SimpleConfig;

namespace Common
{
    public class CommonAppSettings
        : CustomAppSettingsSectionBase<CommonAppSettings>
    {
        public int DefaultSourceScale
        {
            get;
            set;
        }

        public bool AutomateTemplateTotalsAndSubtotals
        {
            get;
            set;
        }

        public int GridFilteringDistinctValuesMaxNumber
        {
            get;
            set;
        }

        public int MaximumBlankCellCountAllowed
        {
            get;
            set;
        }

        public int MaxNoOfDecimalsInFixedFormatXbrlInstance
        {
            get;
            set;
        }

        public bool UseShortenedLabels
        {
            get;
            set;
        }

        public bool AddCommentsToXbrl
        {
            get;
            set;
        }
    }

    public static class CultureInfoCache
    {
        private static readonly System.Collections.Generic.IDictionary<string, System.Globalization.CultureInfo> CultureInfoByName = new System.Collections.Generic.Dictionary<string, System.Globalization.CultureInfo>();

        /// <summary>
        ///     Gets a culture information based on the specified culture name.
        /// </summary>
        public static System.Globalization.CultureInfo Get(string name)
        {
            System.Globalization.CultureInfo cultureInfo;

            if (!CultureInfoByName.TryGetValue(name, out cultureInfo))
            {
                // The instance is cached before it is adjusted. Because it is shared, any later
                // change a caller makes to it is seen by every Get with the same name.
                CultureInfoByName.Add(name, cultureInfo = new System.Globalization.CultureInfo(name));

                // Pattern 1 writes negative numbers with a leading minus sign, as in -1234.5.
                // Read-only formats are left as they are.
                if (!cultureInfo.NumberFormat.IsReadOnly &&
                    cultureInfo.NumberFormat.NumberNegativePattern != 1)
                {
                    cultureInfo.NumberFormat.NumberNegativePattern = 1;
                }
            }

            return cultureInfo;
        }
    }
}
