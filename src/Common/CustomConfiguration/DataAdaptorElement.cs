/*
 * Configuration element naming an assembly and a type, both required attributes; the type name
 * also serves as the element's collection key.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public class DataAdaptorElement : ConfigurationElement
    {
        [ConfigurationProperty("assemblyName", IsRequired = true)]
        public string AssemblyName
        {
            get { return (string) this["assemblyName"]; }
            set { this["assemblyName"] = value; }
        }

        [ConfigurationProperty("typeName", IsRequired = true)]
        public string TypeName
        {
            get { return (string) this["typeName"]; }
            set { this["typeName"] = value; }
        }
    }
}
