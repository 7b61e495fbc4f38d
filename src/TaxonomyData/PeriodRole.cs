/*
 * Enumerates the roles a period can take, thirteen beyond NotSet; NotSet is the only member
 * without a Description attribute, and every member from StartDate through ReportingDate carries
 * one.
 */
using System.ComponentModel;
using Common.Helpers;

namespace TaxonomyData
{
    public enum PeriodRole
    {
        /// <summary>
        /// NotSet has the numeric value zero, so a PeriodRole field that is never assigned holds
        /// this member rather than a described role.
        /// </summary>
        [IgnoreEnumMember]
        NotSet,

        /// <summary>
        /// Descriptions give the display text.
        /// </summary>
        [Description("Start Date")]
        StartDate,

        [Description("End Date")]
        EndDate,

        [Description("Not Applicable")]
        NotApplicable,

        // Roles of other versions, which 032's period, roll-forward and table files use.
        [Description("Default")]
        Default,

        [Description("Current")]
        Current,

        [Description("Comparative")]
        Comparative,

        [Description("Future")]
        Future,

        [Description("Period")]
        Period,

        [Description("Opening Period")]
        OpeningPeriod,

        [Description("Closing Period")]
        ClosingPeriod,

        [Description("Depreciation")]
        Depreciation,

        [Description("Amortization")]
        Amortization,

        [Description("Reporting Date")]
        ReportingDate
    }
}
