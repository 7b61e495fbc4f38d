/*
 * Mirrors the document's Units collection into the report variables container: added units get a
 * Unit report variable, and removing units removes their variables. The container and factory go
 * to the base class, and AddNewItems and RemoveOldItems receive the collection change arguments.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Data;
using Services.Contracts.ReportVariables;

namespace Services.ReportVariables.ChangeTrackers
{
    internal sealed  class UnitCollectionChangeTracker : CollectionChangeTrackerBase
    {
        public UnitCollectionChangeTracker(IReportVariablesContainer reportVariablesContainer,
                                            IReportVariablesFactory reportVariablesFactory)
            : base(reportVariablesContainer, reportVariablesFactory)
        {
        }

        protected override INotifyCollectionChanged GetCollectionToTrack(IRatDocument document)
        {
            return document.Units;
        }

        protected override void AddNewItems(NotifyCollectionChangedEventArgs e)
        {
            var newUnits = e.NewItems.Cast<XbrlUnit>();
            // Only units whose numerator is in the active list get a variable; other added units
            // are skipped, and a later change to that flag is not picked up here.
            foreach (var unit in newUnits.Where(u => u.Numerator.InActiveList))
            {
                var variable = ReportVariablesFactory.CreateReportVariable(unit, ReportVariableType.Unit);
                ReportVariablesContainer.Add(variable);
            }
        }

        protected override void RemoveOldItems(NotifyCollectionChangedEventArgs e)
        {
            var removedUnits = e.OldItems.Cast<XbrlUnit>();
            var idsOfUnitsToRemove = removedUnits.Select(unit => unit.Id);

            // Removal matches RootItemID against the removed unit ids, so variables of any type
            // that share one of those ids are removed too.
            foreach (var unitVariable in ReportVariablesContainer.ReportVariables.Where(v => idsOfUnitsToRemove.Contains(v.RootItemID)))
            {
                ReportVariablesContainer.Remove(unitVariable);
            }
        }
    }
}
