/*
 * Configuration element holding one required language name, which its collection uses as the key.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public class LanguageElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }
    }
}
