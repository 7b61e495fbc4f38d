/*
 * XML-serializable description of one entry point of a taxonomy module, listed through
 * TaxonomyModule.EntryPoints; most values are read from attributes of an EntryPoint element.
 */
using System.Xml.Serialization;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public class EntryPoint
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string StartDate { get; set; }

		[XmlAttribute]
		public string EndDate { get; set; }

		[XmlAttribute]
		public string XsdShortPath { get; set; }

		[XmlAttribute]
		public System.Guid UniqueId { get; set; }

		/// <summary>
		/// These two have no XmlAttribute, so XmlSerializer maps them to child elements rather than
		/// attributes.
		/// </summary>
		public string XsdFullPath { get; set; }
		public string TaxonomyRootPath { get; set; }

		[XmlAttribute]
		public string SchemaRef { get; set; }

		[XmlAttribute]
		public string EntryPointId { get; set; }

		[XmlAttribute]
		public string TableNamesPostfix { get; set; }

		[XmlAttribute]
		public string RcCodesBasedValidationRulesFileName { get; set; }

		[XmlAttribute]
		public string FormulaLinkbaseValidationRulesFileName { get; set; }

		[XmlAttribute]
		public string CustomXbrlName { get; set; }

		/// <summary>
		/// A bool attribute that is absent deserializes as false.
		/// </summary>
		[XmlAttribute]
		public bool IsDefault { get; set; }

		/// <summary>
		/// These four flags are kept as strings, so an absent attribute stays null instead of
		/// becoming false; TaxonomyItem has same-named Option&lt;bool&gt; properties.
		/// </summary>
		[XmlAttribute]
		public string IsProfitOrLossFunction { get; set; }

		[XmlAttribute]
		public string IsStatementOfFinancialPositionCurrentNonCurrent { get; set; }

		[XmlAttribute]
		public string IsOtherComprehensiveIncomeNetOfTax { get; set; }

		[XmlAttribute]
		public string IsStatementOfCashFlowsDirect { get; set; }

	}
}
