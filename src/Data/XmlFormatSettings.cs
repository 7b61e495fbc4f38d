using System;
using System.Diagnostics.CodeAnalysis;

namespace Data
{
    public sealed class XmlFormatSettings : ICloneable
    {
        public XmlFormatSettings()
        {
            this.UseXMLHeader = true;
            this.UseByteOrderMark = true;
            this.AddComments = false;
            // -1 means use the concept's own decimal settings, and a value above 0 caps the
            // decimals. A value of 0 is not described here.
            this.MaxNoOfDecimalsForFixedFormatDataObjects = -1;
        }

        public bool UseXMLHeader { get; set; }

        public bool UseByteOrderMark { get; set; }

        public bool ShouldAddLanguageAttributeToRoot { get; set; }

        public bool AddComments { get; set; }

        /// <summary>
        /// Used to limit the number of decimals if a concept is formatted with a fixed number of decimals
        /// -1 to use concept specific settings, 
        /// >0 to limit the number of decimals to the specified value
        /// </summary>
        public int MaxNoOfDecimalsForFixedFormatDataObjects { get; set; }

        public object Clone()
        {
            // All five settings are value-type or string copies, so this shallow copy is
            // independent of the original.
            return new XmlFormatSettings
            {
                UseXMLHeader = this.UseXMLHeader,
                UseByteOrderMark = this.UseByteOrderMark,
                ShouldAddLanguageAttributeToRoot = ShouldAddLanguageAttributeToRoot,
                AddComments = this.AddComments,
                MaxNoOfDecimalsForFixedFormatDataObjects = MaxNoOfDecimalsForFixedFormatDataObjects
            };
        }
    }
}
