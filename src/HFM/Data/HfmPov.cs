/*
 * Defines the eight fixed POV dimensions as static instances. Each instance pairs a dimension type
 * with data-object property names built from a prefix plus "Label" and "Path". Scenario, View and
 * Icp also carry a connection default label and path, and AllConnectionDefaults lists them again.
 * Find maps a dimension type to its instance by scanning All.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using static HFM.Helpers.Enums;

namespace HFM.Data
{
	public class HfmConnectionDefaultPov : HfmPov
	{
		public HfmConnectionDefaultPov(string label, string path, string dataObjectPrefix, HFMDimensionType dimensionType) : base(dataObjectPrefix, dimensionType)
		{
			Ensure.That(label, nameof(label)).IsNotNull();
			Ensure.That(path, nameof(path)).IsNotNull();
			Label = label;
			Path = path;
		}

		public string Label { get; }
		public string Path { get; }
	}

	public class HfmPov
	{
		/// <summary>
		/// The constructor is protected, so instances come only from these statics and from
		/// subclasses.
		/// </summary>
		protected HfmPov(string dataObjectPrefix, HFMDimensionType dimensionType)
		{
			Ensure.That(dataObjectPrefix, nameof(dataObjectPrefix)).IsNotNull();
			// For example, the prefix "Scenario" yields "ScenarioLabel" and "ScenarioPath".
			DataObjectLabel = dataObjectPrefix + "Label";
			DataObjectPath = dataObjectPrefix + "Path";
			DimensionType = dimensionType;
		}

		public string DataObjectLabel { get; }
		public string DataObjectPath { get; }
		public HFMDimensionType DimensionType { get; }

		/// <summary>
		/// Static initializers run in text order. All and AllConnectionDefaults must stay below
		/// these fields, or their arrays would capture nulls.
		/// </summary>
		public static readonly HfmPov Account = new HfmPov("Account", HFMDimensionType.Account);
		public static readonly HfmPov Entity = new HfmPov("Entity", HFMDimensionType.Entity);
		public static readonly HfmPov Year = new HfmPov("Year", HFMDimensionType.Year);
		public static readonly HfmPov Period = new HfmPov("Period", HFMDimensionType.Period);
		public static readonly HfmPov Value = new HfmPov("Value", HFMDimensionType.Value);
		public static readonly HfmConnectionDefaultPov Scenario = new HfmConnectionDefaultPov("POV_Scenario", "POV_Scenario_Path", "Scenario", HFMDimensionType.Scenario);
		public static readonly HfmConnectionDefaultPov View = new HfmConnectionDefaultPov("POV_View", "POV_View_Path", "View", HFMDimensionType.View);
		public static readonly HfmConnectionDefaultPov Icp = new HfmConnectionDefaultPov("POV_ICP", "POV_ICP_Path", "Icp", HFMDimensionType.Icp);

		public static readonly IReadOnlyCollection<HfmConnectionDefaultPov> AllConnectionDefaults = new[]
		{
			Scenario,
			View,
			Icp
		};

		public static readonly IReadOnlyCollection<HfmPov> All = new[]
		{
			Account,
			Entity,
			Year,
			Period,
			Value,
			Scenario,
			View,
			Icp
		};

		public static HfmPov Find(HFMDimensionType dimensionType)
		{
			// First throws InvalidOperationException for any dimension type that has no entry in
			// All.
			return All.First(d => d.DimensionType == dimensionType);
		}
	}
}
