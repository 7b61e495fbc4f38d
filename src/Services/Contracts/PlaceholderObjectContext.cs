/*
 * Immutable bundle of seven values that travel together: XBRL type name, taxonomy, report culture,
 * tagging context, custom date format, element name and a DPM mode flag.
 */
using System.Globalization;

using Data;

namespace Services.Contracts
{
    public sealed class PlaceholderObjectContext
    {
        /// <summary>
        /// Every argument is stored as given with no null checks, so a null culture or taxonomy
        /// only fails when a consumer uses it.
        /// </summary>
        public PlaceholderObjectContext(string xbrlTypeName,
            ApplicationTaxonomy taxonomy,
            CultureInfo reportCulture,
            TaggingContext taggingContext,
            string customDateFormatString,
            string elementName,
            bool isDpmMode)
        {
            this.XbrlTypeName = xbrlTypeName;
            this.Taxonomy = taxonomy;
            this.ReportCulture = reportCulture;
            this.TaggingContext = taggingContext;
            this.CustomDateFormatString = customDateFormatString;
            this.ElementName = elementName;
            this.IsDpmMode = isDpmMode;
        }

        public string XbrlTypeName { get; }
        public ApplicationTaxonomy Taxonomy { get; }
        public CultureInfo ReportCulture { get; }
        public TaggingContext TaggingContext { get; }
        public string CustomDateFormatString { get; }
        public string ElementName { get; }
        public bool IsDpmMode { get; }
    }
}
