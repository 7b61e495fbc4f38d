/*
 * Declares date formatting by period label style and an invariant string for optional dates.
 */
using Data;
using System;

namespace Services.ReportVariables.ValueProviders
{
    internal interface IDateValueProvider
    {
        string GetFormattedDate(DateTime dateTime, QuickTablePeriodLabelStyle quickTablePeriodLabelStyle);

        string GetPeriodDateInvariantString(DateTime? date);
    }
}
