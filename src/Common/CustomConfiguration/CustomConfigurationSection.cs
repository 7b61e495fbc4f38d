/*
 * Configuration section made of three element collections, for data adaptors, themes and supported
 * languages, each read from the attribute-declared configuration property of the same name.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public sealed class CustomConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("DataAdaptors", IsDefaultCollection = true)]
        public DataAdaptorCollection DataAdaptors
        {
            get { return (DataAdaptorCollection) this["DataAdaptors"]; }
        }

        [ConfigurationProperty("Themes", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(ThemeCollection),
            AddItemName = "add")]
        public ThemeCollection Themes
        {
            // Using as instead of a cast returns null rather than throwing if the stored value is
            // not a ThemeCollection.
            get { return this["Themes"] as ThemeCollection; }
        }

        [ConfigurationProperty("SupportedLanguages", IsDefaultCollection = true)]
        public SupportedLanguagesCollection SupportedLanguages
        {
            get { return (SupportedLanguagesCollection) this["SupportedLanguages"]; }
        }
    }
}
