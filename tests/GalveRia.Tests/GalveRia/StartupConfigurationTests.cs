using Common;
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
    }
}
