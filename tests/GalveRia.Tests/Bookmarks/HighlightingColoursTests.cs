using System.Linq;
using Services.Presentation;
using Xunit;

namespace GalveRia.Tests.Bookmarks
{
    /// <summary>
    /// The accounting-balance and adaptor-type highlighting modes colour each group apart, so the
    /// user can tell a debit from a credit, or an Excel figure from an HFM one, by its background.
    /// </summary>
    public class HighlightingColoursTests
    {
        [Fact]
        public void EachBalanceAndAdaptorGroupHasItsOwnCurrentPeriodColour()
        {
            var settings = BookmarksHighlightingSettings.Current;

            foreach (var mode in new object[] { settings.AccountingBalanceHighlightingSettings, settings.AdaptorTypeHighlightingSettings })
            {
                var colours = mode.GetType().GetProperties()
                    .Select(p => ((HighlightingModeSettingsBase)p.GetValue(mode)).ProtectedDOCurrentPeriodHighlightColor).ToList();
                Assert.Equal(colours.Count, colours.Distinct().Count());
            }
        }
    }
}
