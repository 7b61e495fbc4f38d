/*
 * Reads objects of type T from XML files or strings with XmlSerializer, and can replace the root
 * element name it expects. It can also load an XDocument from a file through a StreamReader.
 */
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Common.Helpers
{
   public static class XmlFileHelper
   {
      public static T Load<T>(string path)
      {
         var xmlSerializer = new XmlSerializer(typeof(T));

         return Deserialize<T>(xmlSerializer, path);
      }


      /// <summary>
      /// The root attribute replaces the element name that T would otherwise expect, so the file's
      /// root must be named rootName.
      /// </summary>
      public static T Load<T>(string path, string rootName)
      {
         var rootAttribute = new XmlRootAttribute { ElementName = rootName };

         var xmlSerializer = new XmlSerializer(typeof(T), rootAttribute);

         return Deserialize<T>(xmlSerializer, path);
      }


      /// <summary>
      /// XDocument.Load given a string treats it as a URI, while a StreamReader takes the path as a
      /// plain file path.
      /// </summary>
      public static XDocument LoadForPathNotMatchingUriFormat(string path)
      {
         using (var reader = new StreamReader(path))
            return XDocument.Load(reader);
      }


      public static T Deserialize<T>(string sourceXml)
      {
         var xmlSerializer = new XmlSerializer(typeof(T));

         var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(sourceXml));
         
         return (T)xmlSerializer.Deserialize(memoryStream);
      }


      private static T Deserialize<T>(XmlSerializer xmlSerializer, string path)
      {
         // The file is opened for reading and closed after deserializing, even if deserializing
         // throws.
         using (var fileStream = File.OpenRead(path))
            return (T)xmlSerializer.Deserialize(fileStream);
      }
   }
}
