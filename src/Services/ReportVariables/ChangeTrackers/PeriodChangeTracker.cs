/*
 * Copies edits to a period's start and end dates into the report variables linked to it by
 * RootItemID, formatted by the date value provider as invariant date strings. For a default
 * instant period in the end-date role, a start-date change also rewrites that period's current or
 * prior period heading. The heading uses the document's period label style, read from the source
 * document container at the time of the change.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;
using TaxonomyData;
using TaxonomyData.Enums;
using System.ComponentModel;
using System.Linq;

namespace Services.ReportVariables.ChangeTrackers
{
	internal sealed class PeriodChangeTracker : GenericChangeTrackerBase<XbrlPeriod>, IPeriodChangeTracker
	{
		private readonly IReportVariablesSourceDocumentContainer _sourceDocumentContainer;
		private readonly IReportVariablesContainer _reportVariablesContainer;
		private readonly IDateValueProvider _dateValueProvider;

		public PeriodChangeTracker(
			IReportVariablesSourceDocumentContainer sourceDocumentContainer,
			IReportVariablesContainer reportVariablesContainer,
			IDateValueProvider dateValueProvider)
		{
			Ensure.That(sourceDocumentContainer, "sourceDocumentContainer").IsNotNull();
			Ensure.That(reportVariablesContainer, "reportVariablesContainer").IsNotNull();
			Ensure.That(dateValueProvider, "dateValueProvider").IsNotNull();

			_sourceDocumentContainer = sourceDocumentContainer;
			_reportVariablesContainer = reportVariablesContainer;
			_dateValueProvider = dateValueProvider;
		}

		protected override void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var period = (XbrlPeriod)sender;

			switch (e.PropertyName)
			{
				case "StartDate":
					UpdateStartDate(period);
					break;
				case "EndDate":
					UpdateEndDate(period);
					break;
				default:
					break;
			}
		}

		private void UpdateStartDate(XbrlPeriod period)
		{
			foreach (var variable in _reportVariablesContainer.ReportVariables.Where(v => v.RootItemID == period.Id && v.VariableType == ReportVariableType.PeriodStartDate))
			{
				variable.Value = _dateValueProvider.GetPeriodDateInvariantString(period.StartDate);
			}

			// Only a period that is default, Instant and in the EndDate role drives a heading. Any
			// other period returns here once its start-date variables are updated.
			if (!period.IsDefault || period.Type != PeriodType.Instant || period.Role != PeriodRole.EndDate)
				return;

			// Single throws unless exactly one current or prior heading variable carries this
			// period's Id.
			_reportVariablesContainer.ReportVariables.Single(v => (v.VariableType == ReportVariableType.CurrentPeriodHeading || v.VariableType == ReportVariableType.PriorPeriodHeading) && v.RootItemID == period.Id)
				.Value = _dateValueProvider.GetFormattedDate(period.StartDate, _sourceDocumentContainer.Document.TableSettings.PeriodLabelStyle);
		}

		private void UpdateEndDate(XbrlPeriod period)
		{
			// Only duration periods carry end-date variables.
			if (period.Type != PeriodType.Duration)
				return;

			foreach (var variable in _reportVariablesContainer.ReportVariables.Where(v => v.RootItemID == period.Id && v.VariableType == ReportVariableType.PeriodEndDate))
			{
				// A null end date leaves the previous value in place rather than clearing it.
				if (period.EndDate != null)
					variable.Value = _dateValueProvider.GetPeriodDateInvariantString(period.EndDate.Value);
			}
		}

	}
}
