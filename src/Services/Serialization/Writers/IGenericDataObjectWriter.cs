/*
 * Writes one generic data object to an XML writer.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Writers
{
    internal interface IGenericDataObjectWriter
    {
        void WriteGenericDataObject(XmlWriter writer, IGenericDataObject dataObject);
    }
}
