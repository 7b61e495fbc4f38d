/*
 * Data contract attaching user or user-group names to an organisation by OrgId; the list stays
 * null until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class OrganisationSecurity
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid OrgId { get; set; }
        [DataMember]
        public List<string> UserOrUserGroupNames { get; set; }
      
    }
}
