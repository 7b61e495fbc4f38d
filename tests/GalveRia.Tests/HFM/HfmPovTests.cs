using System.Linq;
using HFM.Data;
using HFM.Data.Hfm11124;
using Xunit;

namespace GalveRia.Tests.HFM
{
    /// <summary>
    /// Reading a cell from HFM 11.1.2.4: the point of view the adaptor builds goes to the web
    /// service as its pov, member names in the fields of their dimensions and each custom
    /// dimension's member under the dimension's name. No test reaches an HFM server.
    /// </summary>
    public class HfmPovTests
    {
        private static HfmPovInfo Member(string name) => new HfmPovInfo(1, name);

        [Fact]
        public void PointOfViewGoesToTheWebServiceByMemberNames()
        {
            var pov = new HfmPovData(
                Member("Sales"),
                new[] { new HfmPovCustomInfo(Member("Products"), Member("Bikes")), new HfmPovCustomInfo(Member("Markets"), Member("Europe")) },
                Member("Group.Sub"),
                7,
                Member("2024"),
                Member("Dec"),
                Member("EUR"),
                Member("Actual"),
                Member("YTD"),
                Member("[ICP None]"));

            var sent = pov.ConvertToHfm11124();

            Assert.Equal(new[] { "Sales", "Group.Sub", "2024", "Dec", "EUR", "Actual", "YTD", "[ICP None]" },
                new[] { sent.account, sent.entity, sent.year, sent.period, sent.value, sent.scenario, sent.view, sent.icp });
            Assert.Equal(new[] { "Products=Bikes", "Markets=Europe" }, sent.customDimensionMemberValues.Select(c => c.dimesionName + "=" + c.memberName));
        }
    }
}
