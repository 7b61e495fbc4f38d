using System.Linq;
using Common;
using Common.CustomConfiguration;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// What start-up reads from the configuration the program ships: the languages it registers,
    /// the theme, the licence section and the SimpleConfig-bound common settings.
    /// </summary>
    public class ShippedConfigurationTests
    {
        [Fact]
        public void CustomSectionsGiveLanguagesThemeAndLicence()
        {
            var languages = CustomApplicationSettings.SupportedLanguages.Cast<LanguageElement>().Select(l => l.Name).ToList();

            Assert.Contains("en", languages);
            Assert.Equal(languages.Distinct().Count(), languages.Count);
            Assert.Equal("Telerik.Windows.Controls.Office2016Theme", CustomApplicationSettings.Themes.Cast<ThemeElement>().Last().TypeName);
            Assert.True(CustomApplicationSettings.ApplicationLicense.UseUserLicense);
        }

        [Fact]
        public void CommonAppSettingsBindAttributesWhateverTheirCase()
        {
            var settings = CustomAppSettingsSectionBase<CommonAppSettings>.Current;

            Assert.Equal(1000, settings.GridFilteringDistinctValuesMaxNumber);
            Assert.True(settings.AutomateTemplateTotalsAndSubtotals);
            Assert.Same(settings, CommonAppSettings.Current);
        }
    }
}
