using System.ComponentModel;
using Common.Helpers;

namespace TaxonomyData
{
    public enum PeriodRole
    {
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
        NotApplicable
    }
}
