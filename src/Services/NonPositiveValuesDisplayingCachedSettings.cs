/*
 * Keeps in-memory copies of three display settings for negative and zero numeric items. Initialize
 * reads them from the application settings, and every set writes through to those settings. Reads
 * return only the cached copy, so Initialize must run first; before that, the flags read false and
 * the text reads null.
 */
using Common.Properties;
using Services.Contracts;

namespace Services
{
    internal sealed class NonPositiveValuesDisplayingCachedSettings : INonPositiveValuesDisplayingSettings
    {
        private bool _cachedDisplayNegativeNumericItems;
        private string _cachedDisplayZeroValueNumericItemsOutsideTablesAs;
        private bool _cachedDisplayZeroValueNumericItems;

        public void Initialize()
        {
            _cachedDisplayNegativeNumericItems = Settings.Default.DisplayNegativeNumericItems;
            _cachedDisplayZeroValueNumericItems = Settings.Default.DisplayZeroValueNumericItems;
            _cachedDisplayZeroValueNumericItemsOutsideTablesAs = Settings.Default.DisplayZeroValueNumericItemsOutsideTablesAs;
        }

        public bool DisplayNegativeNumericItems
        {
            get { return _cachedDisplayNegativeNumericItems; }
            // The chained assignment stores the value in both the settings and the cache, so later
            // reads agree without going back to the settings.
            set { Settings.Default.DisplayNegativeNumericItems = _cachedDisplayNegativeNumericItems = value; }
        }

        public bool DisplayZeroValueNumericItems
        {
            get { return _cachedDisplayZeroValueNumericItems; }
            set { Settings.Default.DisplayZeroValueNumericItems = _cachedDisplayZeroValueNumericItems = value; }
        }

        public string DisplayZeroValueNumericItemsOutsideTablesAs
        {
            get { return _cachedDisplayZeroValueNumericItemsOutsideTablesAs; }
            set { Settings.Default.DisplayZeroValueNumericItemsOutsideTablesAs = _cachedDisplayZeroValueNumericItemsOutsideTablesAs = value; }
        }
    }
}
