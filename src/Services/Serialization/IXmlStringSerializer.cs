/*
 * Converts objects of any type to an XML string and back.
 */
namespace Services.Serialization
{
    internal interface IXmlStringSerializer
    {
        string Serialize<T>(T serializationObject);
        T Deserialize<T>(string xml);
    }
}
