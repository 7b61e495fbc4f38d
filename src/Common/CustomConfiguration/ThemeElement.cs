/*
 * Configuration element pairing a display name with a type name, both required; the type name is
 * the element's key in its collection.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public class ThemeElement : ConfigurationElement
    {
        [ConfigurationProperty("displayName", IsRequired = true)]
        public string DisplayName
        {
            get { return (string) this["displayName"]; }
            set { this["displayName"] = value; }
        }

        [ConfigurationProperty("typeName", IsRequired = true)]
        public string TypeName
        {
            get { return (string) this["typeName"]; }
            set { this["typeName"] = value; }
        }
    }
}
