/*
 * Defines a concept's balance and converts it to a legacy text form. ToLegacyString keeps
 * NotApplicable and Mixed as their member names and lowercases Credit and Debit.
 */
using System;
using Common.Helpers;

namespace TaxonomyData.Enums
{
    public enum BalanceType
    {
        [LocalizableDescription("NotApplicableBalanceTypeDescription"), IgnoreEnumMember]
        NotApplicable,

        [IgnoreEnumMember]
        Mixed,

        [LocalizableDescription("CreditBalanceTypeDescription")]
        Credit,

        [LocalizableDescription("DebitBalanceTypeDescription")]
        Debit
    }

    public static class BalanceTypeExtensions
    {
        public static string ToLegacyString(this BalanceType balanceType)
        {
            // Example: Credit gives "credit", Debit gives "debit", while Mixed stays "Mixed".
            return balanceType == BalanceType.NotApplicable || balanceType == BalanceType.Mixed
                ? balanceType.ToString()
                : balanceType.ToString().ToLower();
        }
    }
}
