/*
 * Model of one taxonomy entry with its linkbase and validation file names, table entries, table
 * groups and automatic includes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SuccincT.Options;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	[DebuggerDisplay("{Name,nq}")]
	public sealed class TaxonomyItem
	{
		public string Name { get; set; }
		public string StartDate { get; set; }
		public string EndDate { get; set; }
		public System.Guid UniqueId { get; set; }
		public string SchemaRef { get; set; }
		public string EntryPointId { get; set; }
		public bool IsDefault { get; set; }
		public string Presentation { get; set; }
		public string Definition { get; set; }
		public string Types { get; set; }
		public string RcCodesBasedValidation { get; set; }
		public string FormulaLinkbaseValidation { get; set; }
		public string CalculationLinkbase { get; set; }
		public string DimensionDefaultMembers { get; set; }
		/// <summary>
		/// SuccincT Option separates an unset value (None) from a set one; all five Option
		/// properties start as None, so read them through the Option API instead of assuming a
		/// value.
		/// </summary>
		public Option<string> CustomXbrlName { get; set; } = Option<string>.None();

		public Option<bool> IsProfitOrLossFunction { get; set; } = Option<bool>.None();
		public Option<bool> IsStatementOfFinancialPositionCurrentNonCurrent { get; set; } = Option<bool>.None();
		public Option<bool> IsOtherComprehensiveIncomeNetOfTax { get; set; } = Option<bool>.None();
		public Option<bool> IsStatementOfCashFlowsDirect { get; set; } = Option<bool>.None();

		/// <summary>
		/// These three lists have no initializer, so they are null until assigned, unlike the
		/// Option properties above.
		/// </summary>
		public IReadOnlyList<TableEntry> TableEntries { get; set; }
		public IReadOnlyList<TableGroup> TableGroups { get; set; }
		public IReadOnlyList<AutomaticInclude> AutomaticIncludes { get; set; }
	}
}
