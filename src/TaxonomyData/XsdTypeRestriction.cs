/*
 * XSD restriction facet with a label, raw and display values, and documentation examples.
 */
using System.Collections.Generic;
using Common.Extensions;
using TaxonomyData.Enums;

namespace TaxonomyData
{
    public sealed class XsdTypeRestriction
    {
        public XsdTypeRestrictionType Type { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public IList<string> Examples { get; } = new List<string>(); //For display/documentation purpose. no functional utility per se

        /// <summary>
        /// Internal copy used by XbrlCustomType.Clone. Examples is get-only, so the copy's own list
        /// is filled with the same strings instead of being replaced.
        /// </summary>
        internal XsdTypeRestriction Clone()
        {
            var ret = new XsdTypeRestriction
            {
                Type = Type,
                Label = Label,
                Value = Value,
                DisplayValue = DisplayValue
            };

            ret.Examples.AddRange(Examples);

            return ret;
        }
    }
}
