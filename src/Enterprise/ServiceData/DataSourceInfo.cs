/*
 * Data contract pairing a data source's Guid with its display name for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class DataSourceInfo
    {

        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
