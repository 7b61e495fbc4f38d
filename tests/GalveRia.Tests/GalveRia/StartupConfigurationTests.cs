using System.Linq;
using Common;
using Common.CustomConfiguration;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The configuration the program ships: the main window's settings section, which SimpleConfig
    /// refuses to load when App.config lacks it.
    /// </summary>
    public sealed class StartupConfigurationTests
    {
        [Fact]
        public void The_main_settings_load_from_the_shipped_configuration()
        {
            var settings = CustomAppSettingsSectionBase<MainAppSettings>.Current;

            Assert.Equal(20, settings.TagSelectionLimit);
            Assert.Equal(100, settings.MaxNumberOfGridRowsToLoad);
            Assert.True(settings.ShowAllResultsWhenValidatingEntireReport);
        }

        /// <summary>
        /// The start registers each configured language with the data service, in this order.
        /// </summary>
        [Fact]
        public void The_start_reads_the_shipped_languages_in_order()
        {
            var languages = CustomApplicationSettings.SupportedLanguages.Cast<LanguageElement>().Select(l => l.Name);

            Assert.Equal(new[] { "en", "da", "de", "es", "fr", "it", "nl", "sv" }, languages);
        }
    }
}
