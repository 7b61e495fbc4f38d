/*
 * Turns an XML licence document into a License object, which extends LicenseCode for the Code and
 * IsLocallyGenerated values. FromXml starts from the constructor's defaults and then overwrites
 * them with element values. Most elements are required and read directly, while a few optional
 * ones fall back to empty strings, false or null. Data provider names go through a legacy
 * namespaces service taken from the global service locator, so that locator must be set up before
 * FromXml runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using Data;
using Services.Application.Contracts;

namespace Services.LicensingService
{
    internal class License : LicenseCode
    {
        public bool IsAUserLicense { get; set; }
        public LicenseType LicenseType { get; set; }
        public List<string> Authorities { get; set; }
        public List<string> DataProviders { get; set; }
        public bool IsAPerpertualLicence { get; set; }
        public DateTime? LicenseFileEndDate { get; set; }
        public DateTime? LicensePeriodEndDate { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// Holds the raw element text as it appears in the XML; it is never parsed into a number.
        /// </summary>
        public string NumberOfSeats { get; set; }
        public string ClientContactName { get; set; }
        public string ClientContactEmail { get; set; }
        public string Username { get; set; }
        public string UserEmail { get; set; }
        public string FilenamePrefix { get; set; }
        public string PrimarySupportName { get; set; }
        public string PrimarySupportTelNo { get; set; }
        public string PrimarySupportEmail { get; set; }
        public string PrimarySupportPortal { get; set; }
        public string SecondarySupportName { get; set; }
        public string SecondarySupportTelNo { get; set; }
        public string SecondarySupportEmail { get; set; }
        public string SecondarySupportPortal { get; set; }


        public License()
        {
            // NotSet is what CheckAccess(authorityId) and CheckAccess(dataProviderType) treat as
            // unrestricted, so a licence built here grants every authority and data provider until
            // FromXml sets a type.
            LicenseType = LicenseType.NotSet;
            this.Authorities = new List<string>();
            this.DataProviders = new List<string>();
        }

        /// <summary>
        /// A required element that is missing throws a NullReferenceException from .Value. Text
        /// that bool.Parse, Enum.Parse or DateTime.Parse cannot read throws from those calls.
        /// Enum.Parse here is case-sensitive, so "notset" would not match NotSet.
        /// </summary>
        internal static License FromXml(string xml)
        {
            var license = new License();
            var xElement = System.Xml.Linq.XElement.Parse(xml);
            license.Code = xElement.Element("Code").Value;
            license.IsLocallyGenerated = bool.Parse(xElement.Element("IsLocallyGenerated").Value);
            license.LicenseType = (LicenseType)Enum.Parse(typeof(LicenseType), xElement.Element("LicenseType").Value);
            license.ClientName = xElement.Element("ClientName").Value;
            license.ClientContactName = xElement.Element("ClientContactName").Value;
            license.ClientContactEmail = xElement.Element("ClientContactEmail").Value;
            // Username, UserEmail and FilenamePrefix are optional, and each becomes string.Empty
            // when its element is missing.
            license.Username = xElement.Element("Username") != null ? xElement.Element("Username").Value : string.Empty;
            license.UserEmail = xElement.Element("UserEmail") != null ? xElement.Element("UserEmail").Value : string.Empty;
            license.FilenamePrefix = xElement.Element("FilenamePrefix") != null ? xElement.Element("FilenamePrefix").Value : string.Empty;
            license.NumberOfSeats = xElement.Element("NumberOfSeats").Value;

            // A missing IsAPerpertualLicence element counts as non-perpetual, so the end-date
            // elements are then read.
            license.IsAPerpertualLicence = xElement.Element("IsAPerpertualLicence") != null ? bool.Parse(xElement.Element("IsAPerpertualLicence").Value) : false; ;
            // For a perpetual licence both end dates stay null, even when the XML contains them.
            if (!license.IsAPerpertualLicence)
            {               
                // DateTime.Parse uses the current culture, so text such as "01/02/2020" can give
                // different dates on machines with different regional settings.
                license.LicenseFileEndDate = xElement.Element("LicenseFileEndDate") != null ? (DateTime?)DateTime.Parse(xElement.Element("LicenseFileEndDate").Value) : null;
                license.LicensePeriodEndDate = xElement.Element("LicensePeriodEndDate") != null ? (DateTime?)DateTime.Parse(xElement.Element("LicensePeriodEndDate").Value) : null;
            }
            // Only direct Authority children of Authorities are taken. An empty Authorities
            // element gives an empty list, and a missing one throws.
            license.Authorities = new List<string>(xElement.Element("Authorities").Elements("Authority").Select(authority => authority.Value));

            // GetInstance fails if no locator provider is set or if no ILegacyNamespacesService is
            // registered.
            var legacyNamespacesService = ServiceLocator.Current.GetInstance<ILegacyNamespacesService>();
            // Each provider value is passed through UpdateNamespaces before it is stored, so the
            // list can differ from the raw XML text.
            license.DataProviders = new List<string>(xElement.Element("DataProviders").Elements("DataProvider").Select(provider =>
                legacyNamespacesService.UpdateNamespaces(provider.Value)));

            // All eight support fields are required elements.
            license.PrimarySupportName = xElement.Element("PrimarySupportName").Value;
            license.PrimarySupportEmail = xElement.Element("PrimarySupportEmail").Value;
            license.PrimarySupportTelNo = xElement.Element("PrimarySupportTelNo").Value;
            license.PrimarySupportPortal = xElement.Element("PrimarySupportPortal").Value;
            license.SecondarySupportName = xElement.Element("SecondarySupportName").Value;
            license.SecondarySupportEmail = xElement.Element("SecondarySupportEmail").Value;
            license.SecondarySupportTelNo = xElement.Element("SecondarySupportTelNo").Value;
            license.SecondarySupportPortal = xElement.Element("SecondarySupportPortal").Value;
            

            return license;
        }

        internal static string ToXML(License license)
        {
            return string.Empty;
        }
    }
}
