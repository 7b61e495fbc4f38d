/*
 * Checks small shared rules, each test on its own with no shared state: Excel column letters and
 * numbers convert both ways, a Unity type factory hands its argument to the constructor parameter
 * it names, each report-style default in Settings names a member of its enum, and progress text
 * for a job with nothing to do reads as finished.
 */
using System;
using Common;
using Common.CustomInjections;
using Common.Helpers;
using Common.Properties;
using Data;
using Unity;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// Rules the parts lean on: Excel column letters, factories that pass a named constructor
    /// argument, report-style defaults that new tables parse into their enums, and progress text
    /// for an empty job.
    /// </summary>
    public class CommonRulesTests
    {
        /// <summary>
        /// Constructor target for the factory test; its single parameter is named connection, which
        /// is the name the registration must match.
        /// </summary>
        public sealed class LogInViewModel
        {
            public LogInViewModel(string connection)
            {
                Connection = connection;
            }

            public string Connection { get; }
        }

        /// <summary>
        /// Base 26 with no zero digit: 28 is 1×26+2, giving A then B, and 703 is 26×26+26+1, giving
        /// AAA.
        /// </summary>
        [Theory]
        [InlineData(1, "A")]
        [InlineData(28, "AB")]
        [InlineData(703, "AAA")]
        public void ExcelColumnNamesAndNumbersMatch(int number, string name)
        {
            Assert.Equal(name, ExcelHelper.GetExcelColumnName(number));
            // The lowercase name shows that the reverse conversion ignores letter case.
            Assert.Equal(number, ExcelHelper.GetExcelColumnNumber(name.ToLowerInvariant()));
        }

        [Fact]
        public void TypeFactoryPassesItsArgumentByParameterName()
        {
            var container = new UnityContainer();
            container.RegisterTypeFactory<string, LogInViewModel>("connection");

            var viewModel = container.Resolve<Func<string, LogInViewModel>>()("Essbase 1");

            Assert.Equal("Essbase 1", viewModel.Connection);
        }

        [Fact]
        public void ReportStyleDefaultsNameEnumMembers()
        {
            var settings = Settings.Default;

            Assert.True(Enum.IsDefined(typeof(TableHeaderCurrencyScaleEnum), settings.ReportStyle_CurrencyScaleOption));
            Assert.True(Enum.IsDefined(typeof(QuickTablePeriodLabelStyle), settings.ReportStyle_PeriodLabelStyle));
            Assert.True(Enum.IsDefined(typeof(NoteColumnPosition), settings.ReportStyle_NoteColumnPosition));
            Assert.True(Enum.IsDefined(typeof(QuickTableLineStyle), settings.ReportStyle_SubtotalLineStyle));
            Assert.True(Enum.IsDefined(typeof(QuickTableLineStyle), settings.ReportStyle_GrandTotalLineStyle));
        }

        [Fact]
        public void ProgressOfAnEmptyJobReadsAsComplete()
        {
            // Zero done out of zero total is expected to show 100, so an empty job counts as
            // complete.
            Assert.Equal("0 of 0 (100%)", new ProgressReportData("{0} of {1} ({2}%)", 0, 0).Message);
        }
    }
}
