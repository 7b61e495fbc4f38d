// Stands in for SimpleConfig's Configuration.Load (the library is not served by any registry
// here): reads the section named after the type, camel cased, and fills a new instance of the
// type from it. Attributes and child elements match public settable properties by name, case
// ignored (XmlAttribute/XmlElement names win); simple values go through the type's converter,
// other properties are filled from their element the same way.
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace SimpleConfig
{
    public static class Configuration
    {
        public static T Load<T>(string sectionName = null, ExeConfigurationFileMap exeConfigurationFileMap = null)
        {
            var name = sectionName ?? char.ToLowerInvariant(typeof(T).Name[0]) + typeof(T).Name.Substring(1);
            var section = exeConfigurationFileMap == null
                ? ConfigurationManager.GetSection(name) as XmlNode
                : ReadMappedSection(exeConfigurationFileMap, name);

            if (section == null)
            {
                throw new ConfigurationErrorsException(
                    string.Format(CultureInfo.InvariantCulture, "The configuration has no '{0}' section for {1}.", name, typeof(T).FullName));
            }

            return (T)Bind(typeof(T), section);
        }

        private static XmlNode ReadMappedSection(ExeConfigurationFileMap fileMap, string name)
        {
            var rawXml = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None)
                                             .GetSection(name)?.SectionInformation.GetRawXml();
            if (string.IsNullOrEmpty(rawXml))
            {
                return null;
            }

            var document = new XmlDocument();
            document.LoadXml(rawXml);
            return document.DocumentElement;
        }

        private static object Bind(Type type, XmlNode node)
        {
            var result = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                var name = NameOf(property);
                var attribute = node.Attributes?.Cast<XmlAttribute>()
                                    .FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
                var element = node.ChildNodes.OfType<XmlElement>()
                                  .FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
                var converter = TypeDescriptor.GetConverter(property.PropertyType);
                var isSimple = converter.CanConvertFrom(typeof(string));

                if (attribute != null && isSimple)
                {
                    property.SetValue(result, converter.ConvertFromInvariantString(attribute.Value));
                }
                else if (element != null)
                {
                    property.SetValue(result, isSimple
                        ? converter.ConvertFromInvariantString(element.InnerText)
                        : Bind(property.PropertyType, element));
                }
            }

            return result;
        }

        private static string NameOf(PropertyInfo property)
        {
            var attributeName = property.GetCustomAttribute<XmlAttributeAttribute>()?.AttributeName;
            var elementName = property.GetCustomAttribute<XmlElementAttribute>()?.ElementName;
            return !string.IsNullOrEmpty(attributeName) ? attributeName
                : !string.IsNullOrEmpty(elementName) ? elementName
                : property.Name;
        }
    }
}
