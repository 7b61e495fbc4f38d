/*
 * Data contract describing a reporting entity of an organisation under a reporting type: its code,
 * name, year end, currency, default scale, country of incorporation and entity identifier and
 * scheme details. It also holds optional template and active-period references.
 */
using System;
using System.Runtime.Serialization;

namespace Enterprise.ServiceData
{
    [DataContract]
    public class ReportingEntity
    {
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public Guid OrganisationId { get; set; }
        [DataMember]
        public Guid ReportingTypeId { get; set; }
        /// <summary>
        /// These three Guid? members may be null, unlike the required Guid keys above, so an entity
        /// can be sent without a template or either active-period bound.
        /// </summary>
        [DataMember]
        public Guid? TemplateDocumentID { get; set; }
        [DataMember]
        public Guid? ActiveFromPeriodID { get; set; }
        [DataMember]
        public Guid? ActiveToPeriodID { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset year end is DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        public DateTime YearEnd { get; set; }
        [DataMember]
        public string CurrencyId { get; set; }
        [DataMember]
        public int DefaultScale { get; set; }
        [DataMember]
        public string CountryOfIncorporation { get; set; }
        [DataMember]
        public string EntityIdentifier { get; set; }
        [DataMember]
        public string EntityScheme { get; set; }
        [DataMember]
        public string EntitySchemeURL { get; set; }
   }
}
