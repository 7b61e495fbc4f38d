using System.Drawing;
using System.Linq;
using Common;
using Common.CustomConfiguration;
using HFM;
using NetSuite;
using OneStream;
using Services.Presentation;
using Services.Presentation.Contracts;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// What start-up reads from the configuration the program ships: the languages it registers,
    /// the theme, the licence section and the SimpleConfig-bound common settings; and what the data
    /// adaptors and the bookmark painting read, which SimpleConfig refuses to load when App.config
    /// lacks their sections.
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

        /// <summary>
        /// HfmDataAdaptorModule registers its retry policy with the retry count at start; the
        /// refresh divides the anchors by the parallelism and chunks no fewer than the minimum.
        /// </summary>
        [Fact]
        public void HfmSettingsGiveTheRetriesAndRefreshChunking()
        {
            var settings = HfmAppSettings.Current;

            Assert.Equal(3, settings.ConnectionRetriesCount);
            Assert.True(settings.RefreshLinksMaxDegreeOfParallelism > 0);
            Assert.True(settings.RefreshLinksMinimumItemsPerParallel > 0);
        }

        /// <summary>
        /// OneStream's refresh and multi-adaptor validation chunk by the cells per request (0 shares
        /// the cells), and its cell reader reads in batches while the buffer is off.
        /// </summary>
        [Fact]
        public void OneStreamSettingsShareTheCellsAndReadInBatches()
        {
            var settings = OneStreamAppSettings.Current;

            Assert.Equal(0, settings.CellsPerRequest);
            Assert.False(settings.UseBuffer);
        }

        /// <summary>
        /// NetSuite's token request names the application id and consumer key; the shipped
        /// section holds them empty, for the deployment to fill.
        /// </summary>
        [Fact]
        public void NetSuiteSettingsLoadWithTheTokenRequestKeys()
        {
            var settings = NetSuiteAppSettings.Current;

            Assert.NotNull(settings.ApplicationId);
            Assert.NotNull(settings.ConsumerKey);
        }

        /// <summary>
        /// The editor's painter and the review report colour an anchor bookmark from the group of
        /// its highlighting mode (tagged or not, balance, adaptor) and draw its brackets with that
        /// group's marker colour; every group is there and its colours parse.
        /// </summary>
        [Fact]
        public void BookmarkHighlightingHasEveryModeGroupWithColours()
        {
            var settings = BookmarksHighlightingSettings.Current;
            var modes = new object[] { settings.PeriodAndTagsHighlightingSettings, settings.AccountingBalanceHighlightingSettings, settings.AdaptorTypeHighlightingSettings };
            var groups = modes.SelectMany(m => m.GetType().GetProperties().Select(p => (HighlightingModeSettingsBase)p.GetValue(m))).ToList();

            Assert.Equal(BookmarkMarkerType.Brace, settings.CommonHighlightingSettings.ProtectedDOBookmarkMarkersType);
            Assert.Equal(1, settings.CommonHighlightingSettings.UnprotectedDOBookmarkMarkersWeight);
            Assert.Equal(14, groups.Count);
            Assert.All(groups, g => Assert.All(new[] { g.ProtectedDOCurrentPeriodHighlightColor, g.UnprotectedDOPriorPeriodHighlightColor, g.ProtectedDOBookmarkMarkersColor },
                c => Assert.NotEqual(Color.Empty, ColorTranslator.FromHtml(c))));
        }
    }
}
