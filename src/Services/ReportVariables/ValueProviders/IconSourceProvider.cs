/*
 * Turns a report variable type into the resource path string of its small icon, using one
 * stateless switch, so each type always maps to the same path and calls can come in any order.
 */
using Data;

namespace Services.ReportVariables.ValueProviders
{
    internal sealed class IconSourceProvider : IIconSourceProvider
    {
        /// <summary>
        /// Maps each variable type to a pack URI of an image in the GalveRia.Professional
        /// assembly; several types share one icon.
        /// </summary>
        public string GetIconSource(ReportVariableType reportVariableType)
        {
            switch (reportVariableType)
            {
                // Stacked case labels share the return below them, so both entity variables get
                // the same icon; a new type needs its own label here or it drops to the default.
                case ReportVariableType.EntityIdentifier:
                case ReportVariableType.EntityName:
                    return "/GalveRia.Professional;component/Images/Small/Card Holder.png";
                case ReportVariableType.CurrentPeriodHeading:
                    return "/GalveRia.Professional;component/Images/Small/New.png";
                case ReportVariableType.PriorPeriodHeading:
                    return "/GalveRia.Professional;component/Images/Small/History.png";
                // Start and end dates share the calendar icon, so the two variables a duration
                // period yields return the same path.
                case ReportVariableType.PeriodStartDate:
                case ReportVariableType.PeriodEndDate:
                    return "/GalveRia.Professional;component/Images/Small/Calendar 1 (31 Day).png";
                case ReportVariableType.Scale:
                    return "/GalveRia.Professional;component/Images/Small/Scale.png";
                case ReportVariableType.Unit:
                    return "/GalveRia.Professional;component/Images/Small/Accounts.png";
                case ReportVariableType.UserEntered:
                    return "/GalveRia.Professional;component/Images/Small/Prompt.png";
                // The report name and the four default-report variables all share one report icon.
                case ReportVariableType.ReportName:
                case ReportVariableType.DefaultReportEntityName:
                case ReportVariableType.DefaultReportEntityIdentifier:
                case ReportVariableType.DefaultReportCurrency:
                case ReportVariableType.DefaultReportScale:
                    return "/GalveRia.Professional;component/Images/Small/GalveRiaReport16.png";
                // This also catches any value cast from an integer outside the named members, so
                // callers can receive an empty path.
                default:
                    // Types not listed have no icon and get an empty string.
                    return string.Empty;
            }
        }
    }
}
