/*
 * Builds a generic data object from an XML text reader, using the given serialization info.
 */
using System.Xml;
using Data;

namespace Services.Serialization.Readers
{
    internal interface IDataObjectReader
    {
        IGenericDataObject GetValue(XmlTextReader xmlReader, DataObjectSerializationInfo dataObjectSerializationInfo);
    }
}
