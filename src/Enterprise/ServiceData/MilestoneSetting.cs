/*
 * Data contract for a named integer milestone value tied to a reporting type by Guid, with a flag
 * recording whether it may be deleted.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class MilestoneSetting
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid ReportingTypeId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int Value { get; set; }
        [DataMember]
        public bool IsDeletable { get; set; }
    }
}
