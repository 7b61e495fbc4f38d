/*
 * Fault payload for a failed update, holding a message and stack trace as plain strings, marked
 * for both binary and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData.FaultTypes
{
    [Serializable]
    [DataContract]
    public class DataUpdateFault           
    {
        #region Public Properties

        [DataMember]
        public String StackTrace { get; set; }

        [DataMember]
        public String Message { get; set; }

        #endregion Public Properties
    }
}
