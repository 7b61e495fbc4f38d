/*
 * Converts between XBRL label role URIs and the LabelRole enum. The two switches mirror each other
 * for nine roles, so a known URI converts to its enum value and back to the same string. Any other
 * URI maps to Other, and Other maps to an empty string rather than to a URI.
 */
using TaxonomyData.Enums;

namespace TaxonomyData.Helpers
{
    public static class LabelRoleHelper
    {
        /// <summary>
        /// Matching is an exact, case-sensitive string comparison, so a null argument, a different
        /// letter case or extra whitespace all fall through to Other. For example, the terse label
        /// role URI gives ShortStandard.
        /// </summary>
        public static LabelRole ConvertRoleUriToLabelRole(string preferredLabel)
        {
            switch (preferredLabel)
            {
                case "http://www.xbrl.org/2003/role/label":
                    return LabelRole.Standard;
                case "http://www.xbrl.org/2009/role/negatedLabel":
                    return LabelRole.NegatedStandard;
                case "http://www.xbrl.org/2003/role/terseLabel":
                    return LabelRole.ShortStandard;
                case "http://www.xbrl.org/2009/role/negatedTerseLabel":
                    return LabelRole.NegatedShortStandard;
                case "http://www.xbrl.org/2003/role/periodStartLabel":
                    return LabelRole.PeriodStart;
                case "http://www.xbrl.org/2003/role/periodEndLabel":
                    return LabelRole.PeriodEnd;
                case "http://www.xbrl.org/2009/role/netLabel":
                    return LabelRole.Net;
                case "http://www.xbrl.org/2003/role/totalLabel":
                    return LabelRole.Total;
                case "http://www.xbrl.org/2009/role/negatedTotalLabel":
                    return LabelRole.NegatedTotal;
                default:
                    return LabelRole.Other;
            }
        }
        /// <summary>
        /// Reverse of ConvertRoleUriToLabelRole. Other, and any enum value not listed, returns
        /// string.Empty, so an empty result marks a role that has no URI here.
        /// </summary>
        public static string ConvertLabelRoleToRoleUri(LabelRole labelRole)
        {
            switch (labelRole)
            {
                case LabelRole.Standard:
                    return "http://www.xbrl.org/2003/role/label";

                case LabelRole.NegatedStandard:
                    return "http://www.xbrl.org/2009/role/negatedLabel";

                case LabelRole.ShortStandard:
                    return "http://www.xbrl.org/2003/role/terseLabel";

                case LabelRole.NegatedShortStandard:
                    return "http://www.xbrl.org/2009/role/negatedTerseLabel";

                case LabelRole.PeriodStart:
                    return "http://www.xbrl.org/2003/role/periodStartLabel";

                case LabelRole.PeriodEnd:
                    return "http://www.xbrl.org/2003/role/periodEndLabel";

                case LabelRole.Net:
                    return "http://www.xbrl.org/2009/role/netLabel";

                case LabelRole.Total:
                    return "http://www.xbrl.org/2003/role/totalLabel";

                case LabelRole.NegatedTotal:
                    return "http://www.xbrl.org/2009/role/negatedTotalLabel";

                default:
                    return string.Empty;
            }
        }
    }
}
