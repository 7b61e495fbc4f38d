using System.Collections.Generic;
using EnsureThat;

namespace HFM.Data
{
	public class HfmPovData
	{
		public HfmPovData(
			HfmPovInfo account, 
			IReadOnlyCollection<HfmPovCustomInfo> custom,
			HfmPovInfo entity,
			int parentEntityID,
			HfmPovInfo year,
			HfmPovInfo period,
			HfmPovInfo value,
			HfmPovInfo scenario,
			HfmPovInfo view,
			HfmPovInfo icp)
		{
			Ensure.That(account, nameof(account)).IsNotNull();
			Ensure.That(custom, nameof(custom)).IsNotNull();
			Ensure.That(entity, nameof(entity)).IsNotNull();
			Ensure.That(year, nameof(year)).IsNotNull();
			Ensure.That(period, nameof(period)).IsNotNull();
			Ensure.That(value, nameof(value)).IsNotNull();
			Ensure.That(scenario, nameof(scenario)).IsNotNull();
			Ensure.That(view, nameof(view)).IsNotNull();
			Ensure.That(icp, nameof(icp)).IsNotNull();

			Account = account;
			Custom = custom;
			Entity = entity;
			// ParentEntityID is a plain int with no check, so any value, zero or negative
			// included, is stored as given.
			ParentEntityID = parentEntityID;
			Year = year;
			Period = period;
			Value = value;
			Scenario = scenario;
			View = view;
			Icp = icp;
		}

		public HfmPovInfo Account { get; }
		public IReadOnlyCollection<HfmPovCustomInfo> Custom { get; }
		public HfmPovInfo Entity { get; }
		public int ParentEntityID { get; }
		public HfmPovInfo Year { get; }
		public HfmPovInfo Period { get; }
		public HfmPovInfo Value { get; }
		public HfmPovInfo Scenario { get; }
		public HfmPovInfo View { get; }
		public HfmPovInfo Icp { get; }
	}
}
