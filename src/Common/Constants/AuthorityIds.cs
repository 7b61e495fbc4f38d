/*
 * Fixed authority identifiers, kept as GUID-formatted strings rather than Guid values. Comparing
 * them with a Guid needs parsing or formatting first, and default string equality is
 * case-sensitive.
 */
namespace Common.Constants
{
    public static class AuthorityIds
    {
        public const string Cipc = "761F9811-98DF-4958-84D2-305F2FA9A8FF";
        public const string FrenchFixedFormat = "D42C19D1-6277-4D6D-99B9-321E024ED950";
        public const string FrenchFreeFormat = "EBE137F0-3C5C-4284-8530-F9D507CE016A";
        public const string NationalBankOfBelgium = "65D76705-AC97-4390-8366-8EE62C91F252";
        public const string LuxembourgCommissionSurveillanceSecteurFinancier = "334EE101-9645-4570-B15A-ECED62D62BBD";
    }
}
