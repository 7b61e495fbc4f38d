/*
 * Configuration section carrying two license strings and two boolean flags, all declared as
 * required attributes. The defaults are written as strings, which the configuration system
 * converts to each property's type.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public sealed class ApplicationLicenseConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("ApplicationLicenseData", DefaultValue = "", IsRequired = true)]
        public string ApplicationLicenseData
        {
            get { return (string) this["ApplicationLicenseData"]; }
        }

        [ConfigurationProperty("ApplicationLicenseCode", DefaultValue = "", IsRequired = true)]
        public string ApplicationLicenseCode
        {
            get { return (string) this["ApplicationLicenseCode"]; }
        }

        /// <summary>
        /// A section built directly rather than read from a file reports these defaults, for
        /// example false here and true for UseUserLicense.
        /// </summary>
        [ConfigurationProperty("ApplicationCodeIsLocallyGenerated", DefaultValue = "False", IsRequired = true)]
        public bool ApplicationCodeIsLocallyGenerated
        {
            get { return (bool) this["ApplicationCodeIsLocallyGenerated"]; }
        }

        [ConfigurationProperty("UseUserLicense", DefaultValue = "True", IsRequired = true)]
        public bool UseUserLicense
        {
            get { return (bool) this["UseUserLicense"]; }
        }
    }
}
