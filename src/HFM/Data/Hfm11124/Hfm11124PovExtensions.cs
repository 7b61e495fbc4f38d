/*
 * Converts an HfmPovData into the 11124 service's pov by copying the Name of each standard
 * dimension member. Each custom entry becomes a pair of member name and dimension name. Ensure
 * throws when pov is null.
 */
using System.Linq;
using EnsureThat;
using HFM.Data;
using HFMpov = HFM.Hfm11124WebService.pov;
using HFMcustomDimensionMemberValue = HFM.Hfm11124WebService.customDimensionMemberValue;

namespace HFM.Data.Hfm11124
{
    public static class Hfm11124PovExtensions
    {
        public static HFMpov ConvertToHfm11124(this HfmPovData pov)
        {
            Ensure.That(pov, nameof(pov)).IsNotNull();

            return new HFMpov()
            {
                account = pov.Account.Name,
                value = pov.Value.Name,
                entity = pov.Entity.Name,
                year = pov.Year.Name,
                scenario = pov.Scenario.Name,
                period = pov.Period.Name,
                view = pov.View.Name,
                icp = pov.Icp.Name,
                customDimensionMemberValues = pov.Custom
                    .Select(cd => new HFMcustomDimensionMemberValue()
                    {
                        memberName = cd.Member.Name,
                        dimesionName = cd.Dimension.Name
                    })
                    .ToArray()
            };
        }
    }
}
