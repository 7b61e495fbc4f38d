/*
 * Generic base for dimension constant sets that takes the derived type as its own type argument,
 * so each subclass gets its own lazily created shared Instance. It holds the unique names common
 * to the sets and builds per-dimension configuration keys by suffixing a name with "Path" or
 * "Label". ConfigurationPaths and ConfigurationLabels apply that suffixing to whatever the
 * subclass returns from Dimensions.
 */
namespace HFM.Constants
{
	using System.Linq;

	public abstract class HFMConstantsBase<T> where T : HFMConstantsBase<T>, new()
	{
		#region Static Fields

		/// <summary>
		/// Static fields are per closed generic type, so HFMConstants and CommonHFMConstants each
		/// hold their own instance.
		/// </summary>
		private static T instance;

		#region Unique Dimension Names

		public const string AccountUniqDimensionName = "Account";

		public const string EntityUniqDimensionName = "Entity";

		public const string ViewUniqDimensionName = "View";

		public const string PeriodUniqDimensionName = "Period";

		public const string YearUniqDimensionName = "Year";

		public const string ScenarioUniqDimensionName = "Scenario";

		public const string ValueUniqDimensionName = "Value";

		public const string IcpUniqDimensionName = "Icp";

		#endregion

		public const string ConnectionId = "ConnectionId";

		#endregion

		#region Public Properties

		public abstract string[] Dimensions { get; }

		public static T Instance
		{
			// Creates the instance on the first read and returns the same object afterwards.
			get { return instance ?? (instance = new T()); }
		}

		/// <summary>
		/// Example: for Dimensions {"Account", "Entity"} this yields {"AccountPath", "EntityPath"}.
		/// A new array is built on each read.
		/// </summary>
		public string[] ConfigurationPaths { get { return this.Dimensions.Select(GetPathName).ToArray(); } }

		public string[] ConfigurationLabels { get { return this.Dimensions.Select(GetLabel).ToArray(); } }

		/// <summary>
		/// Lists seven of the shared names; Account and the custom dimensions are left out.
		/// </summary>
		public string[] TypeNames
		{
			get { return new[] { EntityUniqDimensionName, YearUniqDimensionName, PeriodUniqDimensionName, ValueUniqDimensionName, ScenarioUniqDimensionName, ViewUniqDimensionName, IcpUniqDimensionName }; }
		}

		#endregion

		#region Public Fields

		public static string GetPathName(string name)
		{
			return string.Format("{0}Path", name);
		}

		public static string GetLabel(string name)
		{
			return string.Format("{0}Label", name);
		}

		public readonly string AccountPath = GetPathName("Account");

		public readonly string EntityPath = GetPathName("Entity");

		public readonly string ViewPath = GetPathName("View");

		public readonly string PeriodPath = GetPathName("Period");

		public readonly string YearPath = GetPathName("Year");

		public readonly string ScenarioPath = GetPathName("Scenario");

		public readonly string ValuePath = GetPathName("Value");

		public readonly string IcpPath = GetPathName("Icp");


		public readonly string AccountLabel = GetLabel("Account");

		public readonly string EntityLabel = GetLabel("Entity");

		public readonly string ViewLabel = GetLabel("View");

		public readonly string PeriodLabel = GetLabel("Period");

		public readonly string YearLabel = GetLabel("Year");

		public readonly string ScenarioLabel = GetLabel("Scenario");

		public readonly string ValueLabel = GetLabel("Value");

		public readonly string IcpLabel = GetLabel("Icp");

		#endregion
	}
}
