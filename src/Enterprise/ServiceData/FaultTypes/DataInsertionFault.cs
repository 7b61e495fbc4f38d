/*
 * Fault payload for a failed insert, holding a message and stack trace as plain strings, marked
 * for both binary and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData.FaultTypes
{
    [Serializable]
    [DataContract]
    public class DataInsertionFault
           
    {
        #region Public Properties

        [DataMember]
        public String StackTrace { get; set; }

        [DataMember]
        public String Message { get; set; }

        #endregion Public Properties
    }
}
