using System;
using System.Linq;
using Data.Properties;

namespace Data
{
    /// <summary>
    /// Represents an XML Qualified Name (QName)
    /// </summary>
    public class QName : IComparable
    {
        /// <summary>
        /// The namespace prefix
        /// </summary>
        public string Prefix { get; set; }

        /// <summary>
        /// The local part of the Qname (i.e. the tag name)
        /// </summary>
        public string LocalPart { get; set; }

        /// <summary>
        /// Parses a string and generates a QName object if the string contains no more that one ':'.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="qName">The result of parsing the string value. Null value is returned in case of error.</param>
        /// <returns>Returns <c>true</c> if parsed successfully; Otherwise returns <c>false</c>.</returns>
        public static bool TryParse(string value, out QName qName)
        {
            // The input must not be null, or Split throws. Splitting on ':' allows at most one
            // colon. For example "a:b" gives prefix "a" and local part "b", and "b" gives an empty
            // prefix.
            bool result = true;
            QName parsedQName = null;

            string[] qNameParts = value.Split(':');

            if (qNameParts.Count() > 2)
            {
                result = false;
                parsedQName = null;
            }
            else
            {
                parsedQName = new QName();

                if (qNameParts.Count() > 1)
                {
                    parsedQName.Prefix = qNameParts[0];
                    parsedQName.LocalPart = qNameParts[1];
                }
                else
                {
                    parsedQName.LocalPart = qNameParts[0];
                    parsedQName.Prefix = string.Empty;
                }

                // perform extra validations on the parsed members of the qname
                if (!ValidateXmlName(parsedQName.LocalPart))
                {
                    result = false;
                }

                // ValidateXmlName accepts everything, so any text with at most one colon parses,
                // including an empty string.
                if (!ValidateXmlName(parsedQName.Prefix))
                {
                    result = false;
                }
            }

            qName = result ? parsedQName : null;

            return result;
        }

        /// <summary>
        /// Validates the XML name.
        /// </summary>
        /// <param name="xmlName">Name of the XML.</param>
        /// <returns>Returns <c>True</c> if <paramref name="xmlName"/> is a valid XML name</returns>
        private static bool ValidateXmlName(string xmlName)
        {
            return true;
        }

        /// <summary>
        /// Parses a string and generates a QName object if the string contains no more that one ':'.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The parsed QName</returns>
        /// <exception cref="ArgumentException">On error</exception>
        public static QName Parse(string value)
        {
            QName parsedQName = null;

            // As in TryParse, a null value throws here, and two or more colons throw an
            // ArgumentException.
            string[] qNameParts = value.Split(':');

            if (qNameParts.Count() > 2)
            {
                throw new ArgumentException(Resources.QNameParsePartsCountGreaterThanTwo);
            }
            
            parsedQName = new QName();

            if (qNameParts.Count() > 1)
            {
                parsedQName.Prefix = qNameParts[0];
                parsedQName.LocalPart = qNameParts[1];
            }
            else
            {
                parsedQName.LocalPart = qNameParts[0];
                parsedQName.Prefix = string.Empty;
            }

            // perform extra validations on the parsed members of the qname
            if (!ValidateXmlName(parsedQName.LocalPart))
            {
                throw new ArgumentException(Resources.QNameParseValidateXMLNameOutReturnValueLocalPart);
            }

            if (!ValidateXmlName(parsedQName.Prefix))
            {
                throw new ArgumentException(Resources.QNameParseValidateXMLNameOutReturnValuePrefix);
            }

            return parsedQName;
        }

    
        /// <summary>
        /// Compares this instance with a specified object and indicates whether this instance precedes, follows, or appears in the same position in the sort order as the specified object.
        /// </summary>
        /// <param name="obj">An object to compare to this instance.</param>
        /// <returns>
        /// A signed number indicating the relative order of the local parts. Returns <c>-1</c> if <paramref name="obj"/> is not a QName.
        /// </returns>
        public int CompareTo(object obj)
        {
            int result = 0;

            if (obj == null)
            {
                result = -1;
            }
            else if (obj is QName)
            {
                QName qname = (QName)obj;

                result = LocalPart.CompareTo(qname.LocalPart);
            }
            else
            {
                result = -1;
            }

            return result;
        }
    }

}
