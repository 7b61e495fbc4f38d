/*
 * Data contract attaching user or user-group names to a reporting type by Guid; the list stays
 * null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class ReportingTypeSecurity
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid ReportingTypeId { get; set; }
        [DataMember]
        public List<string> UserOrUserGroupNames { get; set; }

    }
}
