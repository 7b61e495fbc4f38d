using System.Linq;
using EnsureThat;

namespace HFM.Data.Hfm11123
{
	public static class Hfm11123PovExtensions
	{
		public static GalveRia.HFMDataAdaptor.HFM11123WebService.HFMPOVData ConvertToHfm11123(this HfmPovData pov)
		{
			Ensure.That(pov, nameof(pov)).IsNotNull();
			// Select keeps the enumeration order of pov.Custom, and ToList builds the custom list
			// at once.
			return new GalveRia.HFMDataAdaptor.HFM11123WebService.HFMPOVData
			{
				ScenarioId = pov.Scenario.ID,
				AccountId = pov.Account.ID,
				EntityId = pov.Entity.ID,
				ICPId = pov.Icp.ID,
				PeriodId = pov.Period.ID,
				ViewId = pov.View.ID,
				ValueId = pov.Value.ID,
				YearId = pov.Year.ID,
				ParentEntityId = pov.ParentEntityID,
				CustomDimensions = pov.Custom.Select(cd => new GalveRia.HFMDataAdaptor.HFM11123WebService.HFMCustomMemberInfo
				{
					DimensionId = cd.Dimension.ID,
					MemberId = cd.Member.ID
				}).ToList()
			};
		}
	}
}
