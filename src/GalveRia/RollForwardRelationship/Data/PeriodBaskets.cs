/*
 * Maps period ids to zero-based basket indices and answers basket questions from that single
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalveRia.RollForwardRelationship.Data
{
    public sealed class PeriodBaskets
    {
        private readonly IDictionary<string, int> _basketIndexByPeriodId;

        public PeriodBaskets(IDictionary<string, int> basketIndexByPeriodId)
        {
            _basketIndexByPeriodId = basketIndexByPeriodId;
            // The basket count is the highest index plus one, so indices 0, 1 and 3 give 4. An
            // empty dictionary makes Max throw.
            BasketCount = _basketIndexByPeriodId.Max(kv => kv.Value) + 1;
        }

        public int BasketCount { get; }

        /// <summary>
        /// The last two baskets are left out. With 4 baskets the count is 2, so only indices 0 and
        /// 1 pass IsRollRollForwardedPeriod.
        /// </summary>
        public int RollForwardedBasketCount => BasketCount - 2;

        public int GetBasketIndex(string periodId)
            => _basketIndexByPeriodId[periodId];

        public ISet<string> GetThisAndPastPeriodIds(string periodId)
        {
            var currentIndex = _basketIndexByPeriodId[periodId];
            // Every period whose index is at or below the given one is returned, including periods
            // that share its index.
            return _basketIndexByPeriodId.Where(kv => kv.Value <= currentIndex).Select(kv => kv.Key).ToHashSet();
        }

        public bool IsRollRollForwardedPeriod(string periodId)
            => _basketIndexByPeriodId[periodId] < RollForwardedBasketCount;
    }
}
