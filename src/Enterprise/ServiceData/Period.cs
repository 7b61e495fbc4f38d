using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    /// <summary>
    /// A period of a reporting frequency, such as a month or a quarter.
    /// </summary>
    [DataContract]
    public class Period
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
