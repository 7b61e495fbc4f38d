/*
 * Moves the document's periods one step forward by overwriting their dates in place. Future-role
 * instants, all durations and current-role instants are each sorted by start date. Each period
 * then takes the dates of the next period in its list, and the last one takes the supplied future
 * dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Services.Contracts.CurrentDocument;
using TaxonomyData;
using TaxonomyData.Enums;

namespace GalveRia.RollForwardRelationship.Services
{
    internal sealed class PeriodRollForwardService : IPeriodRollForwardService
    {
        private readonly ICurrentDocumentService _currentDocumentService;

        public PeriodRollForwardService(ICurrentDocumentService currentDocumentService)
        {
            _currentDocumentService = currentDocumentService;
        }

        public void RollForward(DateTime futurePeriodStartDate, DateTime futurePeriodEndDate)
        {
            var periods = _currentDocumentService.CurrentDocument.Periods;

            // Only instant periods with the Future role are included.
            List<XbrlPeriod> instantPeriods = periods.Where(p => p.Type == PeriodType.Instant && p.Role == PeriodRole.Future).OrderBy(p => p.StartDate).ToList();
            List<XbrlPeriod> durationPeriods = periods.Where(p => p.Type == PeriodType.Duration).OrderBy(p => p.StartDate).ToList();
            List<XbrlPeriod> previousPeriods = periods.Where(p => p.Type == PeriodType.Instant && p.Role == PeriodRole.Current).OrderBy(p => p.StartDate).ToList();

            // Update all but one of the current instant periods to match the periods to the right.
            for (int i = 0; i < instantPeriods.Count - 1; i++)
            {
                instantPeriods[i].StartDate = instantPeriods[i + 1].StartDate;
            }
            // If the list is empty, index -1 throws ArgumentOutOfRangeException. The same holds
            // for the other two lists.
            instantPeriods[instantPeriods.Count - 1].StartDate = futurePeriodStartDate;

            // Update all but the last duration. Both start and end dates.
            for (int i = 0; i < durationPeriods.Count - 1; i++)
            {
                durationPeriods[i].StartDate = durationPeriods[i + 1].StartDate;
                durationPeriods[i].EndDate = durationPeriods[i + 1].EndDate;
            }
            // The last duration takes both of the supplied future dates.
            durationPeriods[durationPeriods.Count - 1].StartDate = futurePeriodStartDate;
            durationPeriods[durationPeriods.Count - 1].EndDate = futurePeriodEndDate;

            // Update Previous period dates.
            for (var i = 0; i < (previousPeriods.Count - 1); i++)
            {
                previousPeriods[i].StartDate = previousPeriods[i + 1].StartDate;
            }
            // The last current-role instant takes the future end date, not the start date.
            previousPeriods[previousPeriods.Count - 1].StartDate = futurePeriodEndDate;
        }
    }
}
