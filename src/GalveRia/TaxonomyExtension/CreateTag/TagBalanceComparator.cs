/*
 * Orders balance types so that tags with the selected tag's balance come first. Equal values
 * compare as 0. The Debit and NotApplicable branches spell out a full order of the three values.
 * The Credit branch reverses the enum's natural comparison.
 */
namespace GalveRia.TaxonomyExtension.CreateTag
{
    using System.Collections.Generic;
    using TaxonomyData.Enums;

    internal class TagBalanceComparator : IComparer<BalanceType>
    {
        private readonly BalanceType _selectedTagBalanceType;

        public TagBalanceComparator(BalanceType selectedTagBalanceType)
        {
            _selectedTagBalanceType = selectedTagBalanceType;
        }

        public int Compare(BalanceType x, BalanceType y)
        {
            if (x == y)
            {
                return 0;
            }

            switch (_selectedTagBalanceType)
            {
                case BalanceType.Credit:
                {
                    // The comparison is descending by underlying enum value, so the order of the
                    // three values follows their declaration values.
                    return -x.CompareTo(y);
                }

                case BalanceType.Debit:
                {
                    // With Debit selected the order is Debit, Credit, NotApplicable.
                    if ((x == BalanceType.Debit) || (x == BalanceType.Credit && y == BalanceType.NotApplicable))
                    {
                        return -1;
                    }

                    if (x == BalanceType.NotApplicable || (x == BalanceType.Credit && y == BalanceType.Debit))
                    {
                        return 1;
                    }

                    break;
                }

                case BalanceType.NotApplicable:
                {
                    // With NotApplicable selected the order is NotApplicable, Credit, Debit.
                    if (x == BalanceType.NotApplicable || (x == BalanceType.Credit && y == BalanceType.Debit))
                    {
                        return -1;
                    }

                    if ((x == BalanceType.Debit) || (x == BalanceType.Credit && y == BalanceType.NotApplicable) )
                    {
                        return 1;
                    }

                    break;
                }
            }

            // Reached for a selected balance outside the three named cases; such pairs compare
            // equal, so OrderBy keeps their relative order and ThenBy sorts them by label.
            return 0;
        }
    }
}
