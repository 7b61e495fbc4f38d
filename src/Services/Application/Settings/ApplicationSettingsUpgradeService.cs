/*
 * Upgrades user settings after a version change, but only while the CallUpgrade flag in the
 * application's own settings is still set. If the per-user roaming config for the current version
 * has no file yet, it first copies the files of the newest earlier version folder into the current
 * product folder, where Upgrade on the settings objects can look for earlier values. Each
 * registered settings object is then upgraded and touched, the flag is cleared, and everything is
 * saved through ISaveSettingsService.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts.Settings;
using SuccincT.Options;

namespace Services.Application.Settings
{
    internal sealed class ApplicationSettingsUpgradeService : IApplicationSettingsUpgradeService
    {
        private readonly IApplicationSettingsContainer _applicationSettingsContainer;
        private readonly ISaveSettingsService _saveSettingsService;
        private readonly ILoggerFacade _logger;

        public ApplicationSettingsUpgradeService(
            IApplicationSettingsContainer applicationSettingsContainer,
            ISaveSettingsService saveSettingsService,
            ILoggerFacade logger)
        {
            Ensure.That(applicationSettingsContainer, nameof(applicationSettingsContainer)).IsNotNull();
            Ensure.That(saveSettingsService, nameof(saveSettingsService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _applicationSettingsContainer = applicationSettingsContainer;
            _saveSettingsService = saveSettingsService;
            _logger = logger;
        }

        public void UpgradeUserSettingsIfNeeded()
        {
            if (!Properties.Settings.Default.CallUpgrade)
            {
                return;
            }
            
            // HasFile is false before this version has saved anything; copying is tried only in
            // that case.
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
            if (!configuration.HasFile)
            {
                TryCopyConfigIfNeeded(configuration);
            }

            UpgradeUserSettings();
        }

        private static void TryCopyConfigIfNeeded(Configuration configuration)
        {
            // e.g. C:\Users\{user}\AppData\Local\{company_name}\{product_folder}\
            var authoritySoftwareFolder = Directory.GetParent(Path.GetDirectoryName(configuration.FilePath));
            var folderDoesNotExist = !authoritySoftwareFolder.Exists;
            // A product folder that already holds any subfolder is left alone, so copying happens
            // only when the folder is missing or empty.
            if (!folderDoesNotExist && authoritySoftwareFolder.GetDirectories().Any())
            {
                return;
            }

            // With no company folder yet (a first start) there is no earlier version to copy.
            if (!authoritySoftwareFolder.Parent.Exists)
            {
                return;
            }

            var previousVersionsFolder = GetPreviousVersionsFolders(authoritySoftwareFolder.Parent)
                .OrderByDescending(x => x.Version)
                .Select(x=>x.Directory)
                .FirstOrDefault();

            // With no earlier version folder there is nothing to copy, and the product folder is
            // not created.
            if (previousVersionsFolder == null)
            {
                return;
            }

            if (folderDoesNotExist)
            {
                authoritySoftwareFolder.Create();
            }

            // e.g. C:\Users\{user}\AppData\Local\{company_name}\{product_folder}\{version}
            var destination = authoritySoftwareFolder.CreateSubdirectory(previousVersionsFolder.Name);
            // The copy keeps the earlier version folder's name as its own name under the current
            // product folder.
            CopyFolder(previousVersionsFolder, destination);
        }

        private static IEnumerable<(DirectoryInfo Directory, Version Version)> GetPreviousVersionsFolders(DirectoryInfo authoritySoftwareFolder)
        {
            return authoritySoftwareFolder
                .EnumerateDirectories("GalveRia.WPFApplic_*")
                .SelectMany(d=>d.GetDirectories())
                .Select(d =>
                {
                    var isVersion = Version.TryParse(d.Name, out Version version);
                    return isVersion ? Option<(DirectoryInfo Directory, Version Version)>.Some((d, version)) : Option<(DirectoryInfo, Version)>.None();
                })
                .Choose();
        }

        /// <summary>
        /// Copies only top-level files, not subfolders. Each path joins the destination folder with
        /// the file name, and CopyTo throws if that file already exists because overwrite is false.
        /// </summary>
        private static void CopyFolder(DirectoryInfo sourceFolder, DirectoryInfo destinationFolder)
        {
            foreach (var fileInfo in sourceFolder.GetFiles())
            {
                var sourceFilePath = Path.Combine(destinationFolder.FullName, fileInfo.Name);
                fileInfo.CopyTo(sourceFilePath, overwrite: false);
            }
        }

        private void UpgradeUserSettings()
        {
            _logger.Info("Upgrading user settings");
            // Upgrade pulls in values from the previous version, and touching then marks them as
            // changed so the save that follows writes them.
            foreach (ApplicationSettingsBase settings in _applicationSettingsContainer.SettingsCollection)
            {
                settings.Upgrade();
                TouchSettings(settings);
            }

            // The flag is cleared before the save so that, once persisted, it stops the upgrade on
            // later starts.
            Properties.Settings.Default.CallUpgrade = false;
            SaveUserSettings();
        }

        /// <summary>
        /// Reassigns each property whose current value is not the same object as its DefaultValue;
        /// the != operator on two object values compares references. Writing through the indexer
        /// marks the value as changed.
        /// </summary>
        private static void TouchSettings(SettingsBase settings)
        {
            foreach (SettingsProperty settingsProperty in settings.Properties.Cast<SettingsProperty>().Where(p => p.DefaultValue != settings[p.Name]))
            {
                settings[settingsProperty.Name] = settings[settingsProperty.Name];
            }
        }

        private void SaveUserSettings()
        {
            _saveSettingsService.SaveChanges();
        }
    }
}
