/*
 * Serializable fault payload carrying a message and stack trace as strings; it is marked both
 * Serializable and DataContract, so either serializer can carry it.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData.FaultTypes
{
    [Serializable]
    [DataContract]
    public class ConnectionFault
    {
        #region Public Properties

        [DataMember]
        public String StackTrace { get; set; }

        [DataMember]
        public String Message { get; set; }

        #endregion Public Properties
    }
}
