/*
 * Data contract for a reporting type with its name, frequency and workflow Guids, an XBRL output
 * flag and a comparative-period count. It also holds nested lists of its ReportingPeriod and
 * template DocumentInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class ReportingType
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Guid FrequencyId { get; set; }
        [DataMember]
        public bool XbrlOutput { get; set; }
        [DataMember]
        public Guid WorkflowId { get; set; }
        [DataMember]
        public int NoOfComparitivePeriods { get; set; }
        [DataMember]
        public List<ReportingPeriod> ReportingPeriods { get; set; }
        [DataMember]
        public List<DocumentInfo> Templates { get; set; }
    }
}
