/*
 * Declares report date defaults and the building of period view models from a start index,
 * comparative period count, report date, frequency and culture name.
 */
using Data.Enums;
using Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels;
using System;
using System.Collections.Generic;

namespace Dialogs.NewDocumentWizard.Interfaces
{
    public interface IPeriodsService
    {
        DateTime GetDefaultReportDate();

        DateTime GetReportDateFromTemplateReportDate(DateTime templateDate);

        IReadOnlyCollection<PeriodViewModel> GetPeriods(
            int startIndex,
            int comparativePeriodsCount,
            DateTime reportDate,
            Frequency frequency,
            string culture);
    }
}
