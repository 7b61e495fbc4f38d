/*
 * Reacts to periods being added to or removed from a document's period collection, attaching the
 * shared per-period tracker to each new period and detaching it from each removed one. Every new
 * period gets a start-date variable, and a Duration period also gets an end-date variable. Removal
 * deletes every variable whose RootItemID matches a removed period's Id.
 */
using Data;
using EnsureThat;
using Services.Contracts.ReportVariables;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Services.ReportVariables.ChangeTrackers
{
	internal sealed class PeriodCollectionChangeTracker : CollectionChangeTrackerBase
	{
		private readonly IPeriodChangeTracker _periodChangeTracker;

		public PeriodCollectionChangeTracker(IReportVariablesContainer reportVariablesContainer, IReportVariablesFactory reportVariablesFactory, IPeriodChangeTracker periodChangeTracker)
			: base(reportVariablesContainer, reportVariablesFactory)
		{
			Ensure.That(periodChangeTracker, "periodChangeTracker").IsNotNull();

			_periodChangeTracker = periodChangeTracker;
		}

		protected override INotifyCollectionChanged GetCollectionToTrack(IRatDocument document)
		{
			return document.Periods;
		}

		protected override void AddNewItems(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			foreach (XbrlPeriod newItem in notifyCollectionChangedEventArgs.NewItems)
			{
				_periodChangeTracker.AttachTo(newItem);

				var newStartDateReportVariable = ReportVariablesFactory.CreateReportVariable(newItem, ReportVariableType.PeriodStartDate);
				ReportVariablesContainer.Add(newStartDateReportVariable);

				// A period of any other type gets only a start-date variable, which matches
				// PeriodChangeTracker ignoring EndDate changes on non-duration periods.
				if (newItem.Type == TaxonomyData.Enums.PeriodType.Duration)
				{
					var newEndDateReportVariable = ReportVariablesFactory.CreateReportVariable(newItem, ReportVariableType.PeriodEndDate);
					ReportVariablesContainer.Add(newEndDateReportVariable);
				}
			}
		}

		protected override void RemoveOldItems(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// Collecting all removed Ids first lets one pass over the container drop the start and
			// end variables of every removed period.
			var idsOfPeriodsToRemove = new List<string>();

			foreach (XbrlPeriod oldItem in notifyCollectionChangedEventArgs.OldItems)
			{
				idsOfPeriodsToRemove.Add(oldItem.Id);
				_periodChangeTracker.DetachFrom(oldItem);
			}

			foreach (var variable in ReportVariablesContainer.ReportVariables.Where(v => idsOfPeriodsToRemove.Contains(v.RootItemID)))
			{
				ReportVariablesContainer.Remove(variable);
			}
		}
	}
}
