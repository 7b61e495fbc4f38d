/*
 * Holds fixed dimension names and explicit domain member references, grouped into two read-only
 * collections for membership checks elsewhere.
 */
using Data;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public static class Constants
    {
        public const string CusDimensionName = "eba_dim:CUS";
        public const string OcDimensionName = "s2c_dim:OC";

        public static readonly BaseDomainMemberReference CcaDimensionMember = new ExplicitDomainMemberReference("eba_dim:CCA", "eba_CA:x1");
        public static readonly BaseDomainMemberReference AfDimensionMember = new ExplicitDomainMemberReference("s2c_dim:AF", "s2c_CA:x1");

        /// <summary>
        /// Has two entries, built from the two dimension name constants above.
        /// </summary>
        public static readonly IReadOnlyCollection<string> CurrencyHoldingDimensionNames = new[] {CusDimensionName, OcDimensionName};
        /// <summary>
        /// Has two entries, the two explicit member references declared above.
        /// </summary>
        public static readonly IReadOnlyCollection<BaseDomainMemberReference> NonDefaultCurrencyUsageIndicators = new[] { CcaDimensionMember, AfDimensionMember };
    }
}
