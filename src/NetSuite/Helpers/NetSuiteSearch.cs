using System.Collections.Generic;
using NetSuite.Data;
using Common.Helpers;
using NetSuite.Helpers;

namespace NetSuite.Helpers
{
    /// <summary>
    /// Search for a <see cref="NetSuite.Data.Entities.NetSuiteValueItem"/>
    /// </summary>
    public sealed class NetSuiteSearch
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the subsidiary.
        /// </summary>
        /// <value>
        /// The subsidiary.
        /// </value>
        public List<string> Subsidiary { get; set; }

        /// <summary>
        /// Gets or sets the account.
        /// </summary>
        /// <value>
        /// The account.
        /// </value>
        public List<string> Account { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public string StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public string EndDate { get; set; }

        /// <summary>
        /// Gets or sets the classification.
        /// </summary>
        /// <value>
        /// The classification.
        /// </value>
        public List<string> Classification { get; set; }

        /// <summary>
        /// Gets or sets the department.
        /// </summary>
        /// <value>
        /// The department.
        /// </value>
        public List<string> Department { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public List<string> Location { get; set; }

        /// <summary>
        /// Gets or sets the currency.
        /// </summary>
        /// <value>
        /// The currency.
        /// </value>
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets the custom segments.
        /// </summary>
        /// <value>
        /// The custom segments.
        /// </value>
        public Dictionary<string, string> CustomSegments { get; set; }

        #endregion
    }
}
