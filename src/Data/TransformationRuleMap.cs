/*
 * Holds the transformation rule names chosen for short dates, long dates and numbers, with a
 * registry version and culture, all as XML attributes, plus a version 1 default factory and a copy
 * method.
 */
using System;
using System.Xml.Serialization;

namespace Data
{
    public class TransformationRuleMap : ICloneable
    {
        [XmlAttribute("version")]
        public int TransformationRuleRegistryVersion { get; set; }

        [XmlAttribute("culture")]
        public string Culture { get; set; }

        [XmlAttribute("shortDate")]
        public string ShortDateRuleName { get; set; }

        [XmlAttribute("longDate")]
        public string LongDateRuleName { get; set; }

        [XmlAttribute("numeric")]
        public string NumericRuleName { get; set; }

        /// <summary>
        /// Culture is left null, and each call returns a new instance.
        /// </summary>
        public static TransformationRuleMap GetTRR1DefaultMap()
        {
            return new TransformationRuleMap()
            {
                TransformationRuleRegistryVersion = 1,
                LongDateRuleName = "ixt:datelonguk",
                ShortDateRuleName = "ixt:dateshortuk",
                NumericRuleName = "ixt:numcommadot"
            };
        }

        /// <summary>
        /// A shallow copy suffices because every property is an int or an immutable string.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
