/*
 * Concrete constant set for twelve dimensions: the eight shared ones from the base plus four
 * custom ones, each custom one with a spaced display name and an unspaced unique name. Dimensions
 * returns the unique names in a fixed order, and the base class maps that list to
 * ConfigurationPaths and ConfigurationLabels by appending "Path" or "Label".
 */
namespace HFM.Constants
{
	public class HFMConstants : HFMConstantsBase<HFMConstants>
	{
		#region Public Properties

		public override string[] Dimensions
		{
			get
			{
				// Builds a new array on each read. ConfigurationPaths and ConfigurationLabels
				// follow this order index for index, so reordering changes both.
				return new[] 
				{
					AccountUniqDimensionName, 
					Custom1UniqDimensionName, 
					Custom2UniqDimensionName, 
					Custom3UniqDimensionName, 
					Custom4UniqDimensionName,
					EntityUniqDimensionName,
					YearUniqDimensionName, 
					PeriodUniqDimensionName, 
					ValueUniqDimensionName, 
					ScenarioUniqDimensionName, 
					ViewUniqDimensionName, 
					IcpUniqDimensionName 
				};
			}
		}

		#endregion

		#region Public Fields

		public const string Custom1DimensionName = "Custom 1";

		public const string Custom2DimensionName = "Custom 2";

		public const string Custom3DimensionName = "Custom 3";

		public const string Custom4DimensionName = "Custom 4";

		public const string Custom1UniqDimensionName = "Custom1";

		public const string Custom2UniqDimensionName = "Custom2";

		public const string Custom3UniqDimensionName = "Custom3";

		public const string Custom4UniqDimensionName = "Custom4";
		
		public readonly string[] CustomDimensionsNames = new string[]
		{
			"Custom 1",
			"Custom 2",
			"Custom 3",
			"Custom 4"
		};

		public readonly string[] CustomUniqDimensionsNames = new string[]
		{ 
			"Custom1",
			"Custom2",
			"Custom3",
			"Custom4"
		};

		/// <summary>
		/// GetPathName("Custom1") yields "Custom1Path", the same string ConfigurationPaths produces
		/// for Custom1UniqDimensionName.
		/// </summary>
		public readonly string Custom1Path = GetPathName("Custom1");

		public readonly string Custom2Path = GetPathName("Custom2");

		public readonly string Custom3Path = GetPathName("Custom3");

		public readonly string Custom4Path = GetPathName("Custom4");


		public readonly string Custom1Label = GetLabel("Custom1");

		public readonly string Custom2Label = GetLabel("Custom2");

		public readonly string Custom3Label = GetLabel("Custom3");

		public readonly string Custom4Label = GetLabel("Custom4");

		#endregion
	}
}
