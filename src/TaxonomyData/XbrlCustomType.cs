/*
 * Custom XBRL type description with an optional list of restrictions. Clone gives an independent
 * copy whose Restrictions list holds a clone of each XsdTypeRestriction.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;

namespace TaxonomyData
{
    public class XbrlCustomType : ICloneable
    {
        /// <summary>
        /// String properties default to empty strings, except TaxonomyId, which is null until set.
        /// </summary>
        public string TypeName { get; set; } = string.Empty;
        public string BaseType { get; set; } = string.Empty;
        public bool IsEnumeration { get; set; }
        public string ImagePath { get; set; } = string.Empty;
        public bool UseImageForAbstract { get; set; }
        public bool DefinesTypeOverride { get; set; }
        public string TaxonomyId { get; set; }

        /// <summary>
        /// Applicable is IsEnumeration
        /// </summary>
        public ICollection<XsdTypeRestriction> Restrictions { get; } = new List<XsdTypeRestriction>();

        /// <summary>
        /// Scalar fields are copied by value. Each restriction goes through
        /// XsdTypeRestriction.Clone, so edits to the copy's restrictions do not reach the source.
        /// </summary>
        public object Clone()
        {
            var ret = new XbrlCustomType
            {
                BaseType = BaseType,
                IsEnumeration = IsEnumeration,
                TypeName = TypeName,
                ImagePath = ImagePath,
                DefinesTypeOverride = DefinesTypeOverride,
                UseImageForAbstract = UseImageForAbstract
            };

            foreach (var restriction in Restrictions)
            {
                ret.Restrictions.Add(restriction.Clone());
            }

            return ret;
        }
    }
}
