/*
 * Data contract for a period with its own name, the reporting period's Id and name, a closed flag
 * and period-type Guids. It carries lists of the data sources and documents attached to it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class ReportingPeriod
    {

        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string PeriodName { get; set; }
        [DataMember]
        public string ReportingPeriodName { get; set; }
        [DataMember]
        public Guid ReportingPeriodId { get; set; }
        [DataMember]
        public bool IsReportingPeriodClosed { get; set; }
        [DataMember]
        public Guid PeriodTypeId { get; set; }
        /// <summary>
        /// Nullable, unlike PeriodTypeId, so a period may carry no previous period type.
        /// </summary>
        [DataMember]
        public Guid? PreviousPeriodTypeId { get; set; }
        /// <summary>
        /// Both lists stay null unless assigned, so a deserialized period may lack either one.
        /// </summary>
        [DataMember]
        public List<DataSourceInfo>DataSources { get; set; }
        [DataMember]
        public List<DocumentInfo>Documents { get; set; }

    }
}
