/*
 * Turns a flat sequence of report variables into display items, with some variable types kept at
 * the top level and others placed under named groups. Variables are walked once in input order,
 * and each group is appended when its first member arrives. Afterwards the children of the entity
 * and period groups are reordered in place. Variable types not listed in the switch are left out.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Services.Properties;
using Data;

namespace Services.ReportVariables
{
	internal sealed class ReportVariablesHierarchyBuilder : IReportVariablesHierarchyBuilder
	{
		public IEnumerable<IReportVariableHierarchyItem> BuildHierarchy(IEnumerable<IReportVariable> reportVariables)
		{
			var hierarchy = CreateHierarchy(reportVariables);

			AdjustSortOrder(hierarchy);

			return hierarchy;
		}

		private static IReadOnlyCollection<IReportVariableHierarchyItem> CreateHierarchy(
			IEnumerable<IReportVariable> reportVariables)
		{
			var hierarchy = new List<IReportVariableHierarchyItem>();

			foreach (var reportVariable in reportVariables)
			{
				switch (reportVariable.VariableType)
				{
					case ReportVariableType.ReportName:
					case ReportVariableType.CurrentPeriodHeading:
					case ReportVariableType.PriorPeriodHeading:
					case ReportVariableType.DefaultReportEntityName:
					case ReportVariableType.DefaultReportEntityIdentifier:
					case ReportVariableType.DefaultReportCurrency:
					case ReportVariableType.DefaultReportScale:
					case ReportVariableType.DataAdaptorConfigValue:
						hierarchy.Add(reportVariable);
						break;
					case ReportVariableType.EntityName:
					case ReportVariableType.EntityIdentifier:
						// Entity, period, scale and unit variables share groups keyed by fixed
						// resource texts, so all entity variables, for example, land in one group.
						AddItemToGroup(reportVariable, hierarchy, Resources.ReportVariableServiceEntityText);
						break;
					case ReportVariableType.PeriodStartDate:
					case ReportVariableType.PeriodEndDate:
						AddItemToGroup(reportVariable, hierarchy, Resources.ReportVariableServicePeriodText);
						break;
					case ReportVariableType.Scale:
						AddItemToGroup(reportVariable, hierarchy, Resources.ReportVariableServiceScaleText);
						break;
					case ReportVariableType.Unit:
						AddItemToGroup(reportVariable, hierarchy, Resources.ReportVariableServiceUnitText);
						break;
					case ReportVariableType.UserEntered:
						// User-entered variables are grouped by their own display name, so
						// variables that share a display name also share a group.
						AddItemToGroup(reportVariable, hierarchy);
						break;
				}
			}

			return hierarchy;
		}

		private static void AdjustSortOrder(IReadOnlyCollection<IReportVariableHierarchyItem> hierarchy)
		{
			AdjustSortOrderOfEntityVariables(hierarchy);
			AdjustSortOrderOfPeriodVariables(hierarchy);
		}

		private static void AddItemToGroup(IReportVariable reportVariable, ICollection<IReportVariableHierarchyItem> hierarchy)
		{
			AddItemToGroup(reportVariable, hierarchy, reportVariable.DisplayName);
		}

		private static void AddItemToGroup(
			IReportVariable reportVariable, ICollection<IReportVariableHierarchyItem> hierarchy, string groupDisplayName)
		{
			// May return null when no group exists and the variable has no icon; the variable is
			// then added ungrouped.
			var group = TryFindOrCreateReportVariableGroup(hierarchy, groupDisplayName, reportVariable.Icon);
			if (group == null)
			{
				hierarchy.Add(reportVariable);
				return;
			}

			group.Children.Add(reportVariable);

			// A found group is already in the hierarchy, so only a newly created one is appended,
			// after any items added earlier.
			if (!hierarchy.Contains(group))
			{
				hierarchy.Add(group);
			}
		}

		private static ReportVariableGroup TryFindOrCreateReportVariableGroup(
			IEnumerable<IReportVariableHierarchyItem> hierarchy, string displayName, string icon)
		{
			return TryFindReportVariableGroup(hierarchy, displayName) ?? TryCreateReportVariableGroup(icon, displayName);
		}

		private static ReportVariableGroup TryFindReportVariableGroup(
			IEnumerable<IReportVariableHierarchyItem> hierarchy, string displayName)
		{
			return hierarchy.OfType<ReportVariableGroup>().FirstOrDefault(rvg => rvg.DisplayName == displayName);
		}

		private static ReportVariableGroup TryCreateReportVariableGroup(string icon, string displayName)
		{
			// A new group takes the icon of the variable that creates it, and a blank icon means
			// no group is made.
			return string.IsNullOrWhiteSpace(icon) ? null : new ReportVariableGroup(icon, displayName);
		}

		private static void AdjustSortOrderOfEntityVariables(IEnumerable<IReportVariableHierarchyItem> hierarchy)
		{
			var reportVariables = new List<IReportVariable>();
			var reportVariableGroup = TryFindReportVariableGroup(hierarchy, Resources.ReportVariableServiceEntityText);
			// Children are sorted ascending so that GroupBy, which keeps keys in order of first
			// appearance, orders the root-item groups by their smallest display name; each group
			// is then listed descending. E.g. root 1 with 'A1','A2' and root 2 with 'B1' gives A2,
			// A1, B1.
			var groups = reportVariableGroup
				?.Children
				.OrderBy(rv => rv.DisplayName)
				.GroupBy(rv => rv.RootItemID);
			if (groups == null)
			{
				return;
			}

			foreach (var group in groups)
			{
				reportVariables.AddRange(group.OrderByDescending(rv => rv.DisplayName));
			}

			// Children are replaced in place, so the hierarchy returned by BuildHierarchy shows
			// the new order.
			reportVariableGroup.Children.Clear();
			reportVariableGroup.Children.AddRange(reportVariables);
		}

		private static void AdjustSortOrderOfPeriodVariables(IEnumerable<IReportVariableHierarchyItem> hierarchy)
		{
			var reportVariables = new List<IReportVariable>();
			var reportVariableGroup = TryFindReportVariableGroup(hierarchy, Resources.ReportVariableServicePeriodText);
			if (reportVariableGroup == null)
			{
				return;
			}

			// Groups by the first five characters of the display name, so every name needs at
			// least five characters or Substring throws. Groups follow the descending order of
			// their largest name, and each group is listed descending.
			var groups = reportVariableGroup.Children.OrderByDescending(rv => rv.DisplayName)
				.GroupBy(rv => rv.DisplayName.Substring(0, 5));
			foreach (var group in groups)
			{
				reportVariables.AddRange(group.OrderByDescending(rv => rv.DisplayName));
			}

			reportVariableGroup.Children.Clear();
			reportVariableGroup.Children.AddRange(reportVariables);
		}
	}
}
