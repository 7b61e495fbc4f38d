using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    /// <summary>
    /// ReportingTypes may deserialise as null rather than an empty list.
    /// </summary>
    [DataContract]
    public class Organisation
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public List<ReportingType> ReportingTypes { get; set; }
    }
}
