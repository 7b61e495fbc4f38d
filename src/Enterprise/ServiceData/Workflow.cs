/*
 * Data contract pairing a workflow's Guid with its name; ReportingType holds such a Guid as
 * WorkflowId.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
   public class Workflow
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
