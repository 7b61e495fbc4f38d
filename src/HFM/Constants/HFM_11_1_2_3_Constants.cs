/*
 * Supplies the constants for one HFM release: a cell-text option key and the eight fixed dimension
 * names, in a set order.
 */
namespace HFM.Constants
{
	public class HFM_11_1_2_3_Constants : HFMConstantsBase<HFM_11_1_2_3_Constants>
	{
		public const string CellTextOption = "CellTextOption";

		public override string[] Dimensions
		{
			get
			{
				// A new array is built on every read, so a caller that changes it does not affect
				// other callers.
				return new[]
				{
					AccountUniqDimensionName,
					EntityUniqDimensionName,
					YearUniqDimensionName,
					PeriodUniqDimensionName,
					ViewUniqDimensionName,
					ScenarioUniqDimensionName,
					ValueUniqDimensionName,
					IcpUniqDimensionName
				};
			}
		}
	}
}
