using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    /// <summary>
    /// Value is the frequency as a number, such as 12 for monthly reporting.
    /// </summary>
    [DataContract]
    public class Frequency
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public int Value { get; set; }
    }
}
