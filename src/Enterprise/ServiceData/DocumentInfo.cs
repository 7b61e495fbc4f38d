/*
 * Data contract naming a document and linking it by Guid to a reporting type.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class DocumentInfo
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid ReportingTypeID { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
