/*
 * Static access point for two application configuration sections, each read once on first use
 * through a Lazy. The custom section feeds the DataAdaptors, Themes and SupportedLanguages
 * properties. Errors while loading it propagate, and Lazy caches them so later reads rethrow.
 * Configuration or XML errors in the license section are logged and replaced by a section holding
 * only default values.
 */
using System;
using System.Configuration;
using System.Xml;
using log4net;

namespace Common.CustomConfiguration
{
    public sealed class CustomApplicationSettings
    {
        /// <summary>
        /// A Lazy created from a factory is thread-safe by default, so concurrent first reads load
        /// the section once.
        /// </summary>
        private static readonly Lazy<CustomConfigurationSection>
            _customSettingsInstance = new Lazy<CustomConfigurationSection>(LoadCustomSettings);

        private static readonly Lazy<ApplicationLicenseConfigurationSection>
            _applicationLicenseSettingsInstance =
                new Lazy<ApplicationLicenseConfigurationSection>(LoadApplicationLicenseSettings);

        private static readonly ILog _log = LogManager.GetLogger(typeof (CustomApplicationSettings));
        private const string CustomConfigurationSectionName = "GalveRia";
        private const string ApplicationLicenseConfigurationSectionName = "ApplicationLicense";

        public static ApplicationLicenseConfigurationSection ApplicationLicense
        {
            get { return _applicationLicenseSettingsInstance.Value; }
        }

        public static DataAdaptorCollection DataAdaptors
        {
            // Throws NullReferenceException when the configuration has no "GalveRia"
            // section, since GetSection then yields null.
            get { return _customSettingsInstance.Value.DataAdaptors; }
        }

        public static ThemeCollection Themes
        {
            get { return _customSettingsInstance.Value.Themes; }
        }

        public static SupportedLanguagesCollection SupportedLanguages
        {
            get { return _customSettingsInstance.Value.SupportedLanguages; }
        }

        /// <summary>
        /// No error handling: a configuration error surfaces at whichever property first touches
        /// the section.
        /// </summary>
        private static CustomConfigurationSection LoadCustomSettings()
        {
            var configurationSection =
                (CustomConfigurationSection) ConfigurationManager.GetSection(CustomConfigurationSectionName);
            return configurationSection;
        }

        /// <summary>
        /// If the section is absent, GetSection returns null rather than throwing, so
        /// ApplicationLicense can be null even though this catch exists.
        /// </summary>
        private static ApplicationLicenseConfigurationSection LoadApplicationLicenseSettings()
        {
            try
            {
                var configurationSection =
                    (ApplicationLicenseConfigurationSection)
                        ConfigurationManager.GetSection(ApplicationLicenseConfigurationSectionName);
                return configurationSection;
            }
            catch (Exception exception)
            {
                // Only configuration and XML parse errors are absorbed; any other exception is
                // rethrown by the bare throw, which keeps its stack trace.
                if (exception is ConfigurationErrorsException || exception is XmlException)
                {
                    _log.ErrorFormat("Exception while loading Application license section: " + exception.Message);
                    _log.ErrorFormat("Default values are used");
                    // This fallback reports empty license strings,
                    // ApplicationCodeIsLocallyGenerated false and UseUserLicense true.
                    return new ApplicationLicenseConfigurationSection();
                }
                throw;
            }
        }
    }
}
