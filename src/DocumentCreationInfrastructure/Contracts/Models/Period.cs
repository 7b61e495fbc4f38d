/*
 * Mutable record of one period's start and end dates plus string identifiers for its opening,
 * closing and duration.
 */
using System;

namespace DocumentCreationInfrastructure.Contracts.Models
{
    public class Period
    {
        public DateTime PeriodStartDate { get; set; }
        public DateTime PeriodEndDate { get; set; }
        public String PeriodOpeningId { get; set; }
        public String PeriodClosingId { get; set; }
        public String PeriodDurationId { get; set; }
    }
}
