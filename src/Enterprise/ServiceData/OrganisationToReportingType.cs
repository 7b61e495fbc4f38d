/*
 * Data contract for one link joining an organisation to a reporting type by their two Guids.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class OrganisationToReportingType
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid ReportingTypeId { get; set; }
        [DataMember]
        public Guid OrganisationId { get; set; }
    }
}
