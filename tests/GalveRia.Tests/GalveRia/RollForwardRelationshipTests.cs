using System.Collections.Generic;
using GalveRia.RollForwardRelationship.Data;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The period baskets the roll-forward resolver links anchors through, laid out as it lays
    /// them: current instants on even indexes from 0, durations on odd ones, comparative instants
    /// on even ones from 2. The last two baskets link to nothing.
    /// </summary>
    public class RollForwardRelationshipTests
    {
        [Fact]
        public void Baskets_give_past_periods_and_leave_the_last_two_unrolled()
        {
            var baskets = new PeriodBaskets(new Dictionary<string, int>
            {
                ["i2019"] = 0, ["i2020"] = 2,
                ["d2019"] = 1, ["d2020"] = 3,
                ["c2019"] = 2, ["c2020"] = 4
            });

            Assert.Equal(5, baskets.BasketCount);
            Assert.Equal(new HashSet<string> { "i2019", "d2019", "i2020", "c2019" }, baskets.GetThisAndPastPeriodIds("c2019"));
            Assert.True(baskets.IsRollRollForwardedPeriod("i2020"));
            Assert.False(baskets.IsRollRollForwardedPeriod("d2020"));
            Assert.Throws<KeyNotFoundException>(() => baskets.GetBasketIndex("unknown"));
        }
    }
}
