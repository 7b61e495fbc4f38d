using System;
using Prism.Unity;
using System.Globalization;
using System.Windows;

using log4net;
using System.Net;
using System.Reflection;
using Telerik.Windows.Controls;
using Common;
using System.Threading;
using System.Security.Principal;
using GalveRia.Properties;
using System.Diagnostics;
using DevExpress.Xpf.Core;
using DevExpress.XtraRichEdit.Localization;
using DevExpress.XtraSpellChecker.Localization;

namespace GalveRia
{
    internal sealed partial class App : Application
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(App));

        private ApplicationExceptionHandler _applicationExceptionHandler;


        /// <summary>
        /// Security protocol and UI culture are set before anything else runs, so that startup
        /// code, logging and the shell all see TLS 1.2 and the chosen UI culture from their first
        /// use.
        /// </summary>
        public App()
        {
            SetupSecurityProtocols();
            PrepareAndAssignUICulture();

            _applicationExceptionHandler = new ApplicationExceptionHandler();
        }
        
        protected override void OnStartup(StartupEventArgs e)
        {
            // Dev Express sample applications generally have this line of code
            // We found that we had some issues around the right click context menu appearing and disappearing
            // and we eventually found that this flag was necessary to fix it.
            // We can experiment further with what it is doing, but it seems to be what we need.
            ClearAutomationEventsHelper.IsEnabled = false;


            try
            {
                ApplicationThemeHelper.ApplicationThemeName = "None";
                ApplicationThemeHelper.UseDefaultSvgImages = false;

                var bootstrapper = new Bootstrapper();
                Stopwatch sw = new Stopwatch();
                sw.Start();
                Log.Info($"GalveRia Professional v{Assembly.GetExecutingAssembly().GetName().Version.ToString(4)} - Application starting up...");
                Log.Info($"Running as Windows user : {WindowsIdentity.GetCurrent().Name}");
                bootstrapper.Run();
                sw.Stop();
                Log.Debug($"OnStartup() completed : {sw.ElapsedMilliseconds}ms");
            }
            catch (Exception)
            {
                // Any exception from the bootstrapper is reported as a missing configuration file,
                // whatever its real cause; ServiceNotification shows the box even though no main
                // window exists yet.
                MessageBox.Show(
                    GalveRia.Properties.Resources.MissingConfigurationFileError,
                    GalveRia.Properties.Resources.GalveRiaDefaultCaption,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK,
                    MessageBoxOptions.ServiceNotification);

                // Exit code 0 is returned even though startup failed.
                Current.Shutdown(0);
            }
        }

        private void SetupSecurityProtocols()
        {
            // TLS 1.2 is OR-ed into the existing flags rather than assigned, so any protocols
            // already enabled stay available.
            ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
        }

        private void PrepareAndAssignUICulture()
        {
            // The user setting may be a language tag that is an invalid culture, as is the case with en-GB
            var culture = new CultureInfo(TryGetSetting(s => s.DefaultApplicationUILanguage, out string uiCulture) ? uiCulture : "en-GB");

            // Only a readable but blank setting is replaced; if the config cannot be read,
            // formatCulture stays null and the current culture is used without saving anything.
            if (TryGetSetting(s => s.DefaultApplicationFormatCulture, out string formatCulture)
                && string.IsNullOrWhiteSpace(formatCulture))
            {
                // The blank setting is filled with the machine culture's tag, so later reads
                // return a concrete value.
                formatCulture = Settings.Default.DefaultApplicationFormatCulture = CultureInfo.CurrentCulture.IetfLanguageTag;
            }

            var formatCultureInfo = new CultureInfo(formatCulture ?? CultureInfo.CurrentCulture.IetfLanguageTag);

            // The UI language and the formats come from separate settings, so a culture with en-GB
            // text can still use, for example, the date and number formats of fr-FR.
            culture.DateTimeFormat = formatCultureInfo.DateTimeFormat;
            culture.NumberFormat = formatCultureInfo.NumberFormat;

            // Only the UI culture is set; CurrentCulture is left as it is.
            Thread.CurrentThread.CurrentUICulture = culture;

            LocalizationManager.Manager = new LocalizationManager
            {
                ResourceManager = TelerikResources.ResourceManager
            };
        }

        /// <summary>
        /// Attempt to get a setting from the application's user settings,
        /// handling the possibility of an invalid configuration file.
        /// </summary>
        /// <param name="getSetting">A function that returns a setting.</param>
        /// <param name="value">The setting's value.</param>
        /// <returns>true if the setting has a valid configuration; otherwise false.</returns>
        private bool TryGetSetting(Func<Properties.Settings, string> getSetting, out string value)
        {
            try
            {
                // Reading Settings.Default can throw when the user configuration file is corrupt,
                // and callers fall back to a default instead of failing.
                value = getSetting(Settings.Default);
                return true;
            }
            catch
            {
                value = null;
                return false;
            }
        }
    }
}
