/*
 * Groups report variables under an icon and display name, treats two groups as equal when both
 * strings match, and converts a group into an abstract, unusable taxonomy node whose children are
 * built from its variables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Common.Helpers;
using Data;
using Data.Enums;
using log4net;
using TaxonomyData;
using TaxonomyData.Enums;
using Data.Interfaces;

namespace Services.ReportVariables
{
	public class ReportVariableGroup : IReportVariableHierarchyItem, IEquatable<ReportVariableGroup>, IConvertToTaxonomyNodeSlim
	{
		public ReportVariableGroup(string icon, string displayName)
		{
			Icon = icon;
			DisplayName = displayName;
		}

		public ObservableCollection<IReportVariable> Children { get; } = new ObservableCollection<IReportVariable>();
		public string Icon { get; }
		public string DisplayName { get; }

		public override bool Equals(object obj)
		{
			return obj is ReportVariableGroup rvg && Equals(rvg);
		}

		public override int GetHashCode()
		{
			// Equal groups concatenate to the same string, so their hash codes agree. "ab"+"c" and
			// "a"+"bc" also share a hash, but Equals still tells them apart.
			return (this.Icon + this.DisplayName).GetHashCode();
		}

		public bool Equals(ReportVariableGroup other)
		{
			return other != null && this.Icon == other.Icon && this.DisplayName == other.DisplayName;
		}


		public TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null)
		{
			var node = new TaxonomyNodeSlim
			{
				IsUsable = false,
				IsAbstract = true,
				Id = "ra_" + this.DisplayName.Replace(' ', '_'),
				Type = this.DisplayName,
				DisplayLabel = this.DisplayName,
				PeriodType = PeriodType.Duration,
				SubstitutionGroup = SubstitutionGroupType.Item
			};

			foreach (var child in this.Children)
			{
				// Each child must implement IConvertToTaxonomyNodeSlim, or the cast throws.
				// Children always get empty prefix info, whatever prefixInfo the group received.
				node.Children.Add(((IConvertToTaxonomyNodeSlim)child).ToTaxonomyNodeSlim(new KeyValuePair<string, string>(string.Empty, string.Empty), null));
			}

			return node;
		}
	}
}
