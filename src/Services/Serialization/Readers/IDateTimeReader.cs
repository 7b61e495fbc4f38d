/*
 * Reads a DateTime from an XML element, with an overload that names an attribute.
 */
using System;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
    internal interface IDateTimeReader
    {
        DateTime GetValue(XElement element);

        DateTime GetValue(XElement element, string attributeName);
    }
}
