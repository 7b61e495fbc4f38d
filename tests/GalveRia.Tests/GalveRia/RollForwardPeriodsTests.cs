/*
 * Builds a document whose periods list holds two future instants, two yearly durations, two
 * current instants and one comparative instant, all in mixed order. It registers that document as
 * the current document in a Unity container, resolves the internal roll-forward service by type
 * name and calls RollForward with the 2021 dates. The asserts then read the same period objects,
 * which the service changes in place.
 */
using System;
using System.Collections.ObjectModel;
using Data;
using Services.Contracts.CurrentDocument;
using TaxonomyData;
using TaxonomyData.Enums;
using Unity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Rolling a report forward (the roll-forward dialog's PeriodRollForwardService, as MainModule
    /// registers it on the current document): each kind of period takes the dates of the next
    /// one of its kind, and the last takes the new period's dates; comparative instants stay.
    /// </summary>
    public class RollForwardPeriodsTests
    {
        /// <summary>
        /// An instant carries its date in StartDate only, and every instant here falls on 31
        /// December of the given year.
        /// </summary>
        private static XbrlPeriod Instant(PeriodRole role, int year) =>
            new XbrlPeriod { Type = PeriodType.Instant, Role = role, StartDate = new DateTime(year, 12, 31) };

        /// <summary>
        /// A duration spans one calendar year, from 1 January to 31 December.
        /// </summary>
        private static XbrlPeriod Duration(int year) =>
            new XbrlPeriod { Type = PeriodType.Duration, StartDate = new DateTime(year, 1, 1), EndDate = new DateTime(year, 12, 31) };

        [Fact]
        public void Each_kind_of_period_moves_one_step_and_the_last_takes_the_new_dates()
        {
            var (future2020, future2021) = (Instant(PeriodRole.Future, 2020), Instant(PeriodRole.Future, 2021));
            var (year2019, year2020) = (Duration(2019), Duration(2020));
            var (current2019, current2020) = (Instant(PeriodRole.Current, 2019), Instant(PeriodRole.Current, 2020));
            var comparative = Instant(PeriodRole.Comparative, 2018);
            var document = CurrentDocument.Document((nameof(RatDocument.Periods), new ObservableCollection<XbrlPeriod>
            {
                future2021, year2020, current2020, comparative, future2020, year2019, current2019
            }));
            var container = new UnityContainer();
            container.RegisterInstance<ICurrentDocumentService>(CurrentDocument.Service(document));
            // The service type is internal, so it is resolved by its full name, after the current
            // document service it depends on has been registered.
            var service = container.Resolve(DialogViewModels.Type("GalveRia.RollForwardRelationship.Services.PeriodRollForwardService"), null);

            // RollForward is called through the interface by name, with the new period running
            // from 1 January to 31 December 2021.
            JoinedModules.Call(service, "GalveRia.RollForwardRelationship.Services.IPeriodRollForwardService", "RollForward",
                new DateTime(2021, 1, 1), new DateTime(2021, 12, 31));

            // Futures: future2020 takes future2021's old date, 31 December 2021. future2021, the
            // last one, takes the new start date, 1 January 2021.
            Assert.Equal((new DateTime(2021, 12, 31), new DateTime(2021, 1, 1)), (future2020.StartDate, future2021.StartDate));
            // Durations: year2019 takes year2020's old dates, and year2020, the last one, takes
            // the new period's dates.
            Assert.Equal((new DateTime(2020, 1, 1), (DateTime?)new DateTime(2020, 12, 31)), (year2019.StartDate, year2019.EndDate));
            Assert.Equal((new DateTime(2021, 1, 1), (DateTime?)new DateTime(2021, 12, 31)), (year2020.StartDate, year2020.EndDate));
            // Current instants: current2019 takes current2020's old date, 31 December 2020.
            // current2020 takes the new end date, 31 December 2021.
            Assert.Equal((new DateTime(2020, 12, 31), new DateTime(2021, 12, 31)), (current2019.StartDate, current2020.StartDate));
            // The comparative instant keeps its 2018 date.
            Assert.Equal(new DateTime(2018, 12, 31), comparative.StartDate);
        }
    }
}
