/*
 * Wraps another ISaveSettingsService and falls back to a hand-built user config when the normal
 * save throws UnauthorizedAccessException. The fallback deletes the per-user roaming config and
 * saves each registered settings object alone. After each save it reads back the section
 * declaration and the user settings element, and at the end writes one file combining all of them.
 * Between SaveSettingsStartedEvent and SaveSettingsFinishedEvent the direct Save calls go through,
 * because SaveSettingsSaga cancels saves only while no save is marked as in progress.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Events;
using EnsureThat;
using Services.Application.Contracts.Settings;
using Services.Application.Settings.Events;

namespace Services.Application.Settings
{
    internal sealed class CitrixFallbackSaveSettingsService : ISaveSettingsService
    {
        private const string ConfigurationElementName = "configuration";
        private const string ConfigSectionsElementName = "configSections";
        private const string SectionGroupElementName = "sectionGroup";
        private const string UserSettingsElementName = "userSettings";

        private readonly ISaveSettingsService _saveSettingsService;
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;

        public CitrixFallbackSaveSettingsService(
            ISaveSettingsService saveSettingsService,
            IApplicationSettingsContainer applicationSettingsContainer)
        {
            Ensure.That(saveSettingsService, nameof(saveSettingsService)).IsNotNull();
            Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer)).IsNotNull();

            _saveSettingsService = saveSettingsService;
            _applicationSettingsContainer = applicationSettingsContainer;
        }

        /// <summary>
        /// On fallback, all registered settings are rewritten, not only the object passed in.
        /// </summary>
        public void SaveChanges(SettingsBase settings)
        {
            SaveChanges(() => _saveSettingsService.SaveChanges(settings));
        }

        public void SaveChanges()
        {
            SaveChanges(() => _saveSettingsService.SaveChanges());
        }

        private void SaveChanges(Action saveAction)
        {
            // Only UnauthorizedAccessException triggers the fallback; any other exception from the
            // wrapped service propagates unchanged.
            try
            {
                saveAction();
                return;
            }
            catch (UnauthorizedAccessException)
            {
                // Started is raised first so the Save calls inside the fallback are not
                // intercepted. Finished is raised in finally, so the in-progress mark is cleared
                // even when the fallback throws.
                DomainEvents.Raise(new SaveSettingsStartedEvent());
                try
                {
                    SaveSettingsOneByOne();
                }
                finally
                {
                    DomainEvents.Raise(new SaveSettingsFinishedEvent());
                }
            }
        }

        private void SaveSettingsOneByOne()
        {
            var configSectionsCollection = new List<XElement>();
            var userSettingsCollection = new List<XElement>();

            string userConfigPath = ConfigurationManager
                .OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming)
                .FilePath;

            foreach (ApplicationSettingsBase settings in _applicationSettingsContainer.SettingsCollection)
            {
                // Deleting the file before each save leaves a file holding only this object's
                // entries, which is why just the first child element is read back.
                TryDeleteFile(userConfigPath);

                TouchSettings(settings);
                SaveSettings(settings);

                // If a save wrote no file, that settings object contributes nothing to the merged
                // config.
                if (File.Exists(userConfigPath))
                {
                    XDocument configXml = XDocument.Load(userConfigPath);

                    XElement sectionCollection = TryReadSection(configXml);
                    XElement userSettings = TryReadUserSettings(configXml);

                    if (sectionCollection != null)
                    {
                        configSectionsCollection.Add(sectionCollection);
                    }

                    if (userSettings != null)
                    {
                        userSettingsCollection.Add(userSettings);
                    }
                }
            }

            // The last per-object file is removed before the merged file is written in its place.
            TryDeleteFile(userConfigPath);
            SaveConfigFile(configSectionsCollection, userSettingsCollection, userConfigPath);
        }

        private static void TouchSettings(SettingsBase settings)
        {
            // Reassigns values that differ by reference from their default, so Save treats them as
            // changed and writes them.
            foreach (SettingsProperty settingsProperty in settings.Properties.Cast<SettingsProperty>().Where(property=> property.DefaultValue != settings[property.Name]))
            {
                settings[settingsProperty.Name] = settings[settingsProperty.Name];
            }
        }

        private static void SaveSettings(ApplicationSettingsBase settings)
        {
            settings.Save();
        }

        /// <summary>
        /// Returns the first section declared under configuration/configSections/sectionGroup, or
        /// null as soon as any level is missing.
        /// </summary>
        private static XElement TryReadSection(XContainer configXml)
        {
            XElement configurationElement = configXml.Element(ConfigurationElementName);

            if (configurationElement == null)
            {
                return null;
            }

            XElement configSections = configurationElement.Element(ConfigSectionsElementName);

            if (configSections == null)
            {
                return null;
            }

            XElement sectionGroup = configSections.Element(SectionGroupElementName);

            if (sectionGroup == null)
            {
                return null;
            }

            return sectionGroup.Elements().FirstOrDefault();
        }

        /// <summary>
        /// Returns the first child of configuration/userSettings, or null if either level is
        /// missing.
        /// </summary>
        private static XElement TryReadUserSettings(XContainer configXml)
        {
            XElement configurationElement = configXml.Element(ConfigurationElementName);

            if (configurationElement == null)
            {
                return null;
            }

            XElement userSettings = configurationElement.Element(UserSettingsElementName);

            if (userSettings == null)
            {
                return null;
            }

            return userSettings.Elements().FirstOrDefault();
        }

        private static void TryDeleteFile(string userConfigPath)
        {
            if (File.Exists(userConfigPath))
            {
                File.Delete(userConfigPath);
            }
        }

        /// <summary>
        /// Builds configuration with a configSections element holding one sectionGroup named
        /// "userSettings" with all collected declarations, plus a userSettings element holding all
        /// collected settings elements. When nothing was collected, both elements are written
        /// empty.
        /// </summary>
        private static void SaveConfigFile(
            IEnumerable<XElement> sectionCollection,
            IEnumerable<XElement> userSettingsCollection,
            string userConfigPath)
        {
            var sectionGroup = new XElement(SectionGroupElementName, sectionCollection);
            sectionGroup.SetAttributeValue("name", UserSettingsElementName);

            var xml = new XDocument(
                new XElement(ConfigurationElementName,
                    new XElement(ConfigSectionsElementName, sectionGroup),
                    new XElement(UserSettingsElementName, userSettingsCollection)));

            xml.Save(userConfigPath);
        }
    }
}
