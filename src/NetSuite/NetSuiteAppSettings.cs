using System;
using Common;

namespace NetSuite
{
    /// <summary>
    /// Holds the service application settings. Values are empty until the section loads them.
    /// </summary>
    public class NetSuiteAppSettings : CustomAppSettingsSectionBase<NetSuiteAppSettings>
    {
        public string ApplicationId { get; set; }
        public string WebServiceUrl { get; set; }
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }

        /// <summary>
        /// The address of a REST call: its path (the Resources' ...URL texts) under WebServiceUrl,
        /// the service address the deployment sets.
        /// </summary>
        public string GetRestServiceUrl(string path) => WebServiceUrl?.TrimEnd('/') + path;
    }
}
