/*
 * Describes one taxonomy entry for XmlSerializer. Its identity, dates, schema reference and
 * statement flags are attributes, and several text elements are kept as strings. Its presentation,
 * definition, validation and linkbase entries all deserialize into Validation objects with text
 * and a language code, and table and automatic-include data are child lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	public sealed class TaxonomyItem : ITaxonomyNode
	{
		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("shortName")]
		public string ShortName { get; set; }

		[XmlAttribute]
		public string LanguageCode { get; set; }

		/// <summary>
		/// The start and end dates stay as raw strings and are not parsed into dates here.
		/// </summary>
		[XmlAttribute("startDate")]
		public string StartDate { get; set; }

		[XmlAttribute("endDate")]
		public string EndDate { get; set; }

		[XmlAttribute("UniqueId")]
		public string UniqueId { get; set; }

		[XmlAttribute("schemaRef")]
		public string SchemaRef { get; set; }

		[XmlAttribute("EntryPointId")]
		public string EntryPointId { get; set; }

		[XmlAttribute("CustomXbrlName")]
		public string CustomXbrlName { get; set; }

		/// <summary>
		/// These four flags are strings, so an absent attribute leaves null rather than false.
		/// </summary>
		[XmlAttribute("IsProfitOrLossFunction")]
		public string IsProfitOrLossFunction { get; set; }

		[XmlAttribute("IsStatementOfFinancialPositionCurrentNonCurrent")]
		public string IsStatementOfFinancialPositionCurrentNonCurrent { get; set; }

		[XmlAttribute("IsOtherComprehensiveIncomeNetOfTax")]
		public string IsOtherComprehensiveIncomeNetOfTax { get; set; }

		[XmlAttribute("IsStatementOfCashFlowsDirect")]
		public string IsStatementOfCashFlowsDirect { get; set; }

		[XmlElement]
		public string ReleaseNotes { get; set; }

		[XmlElement]
		public string Types { get; set; }

		[XmlElement]
		public string DimensionDefaultMembers { get; set; }

		[XmlAttribute]
		public bool IsDefault { get; set; }

		/// <summary>
		/// Extension is just the element's text here, not the structured extension type.
		/// </summary>
		[XmlElement]
		public string Extension { get; set; }

		/// <summary>
		/// Presentation and Definition elements reuse the Validation shape: text plus a language
		/// that defaults to "en".
		/// </summary>
		[XmlElement("Presentation")]
		public List<Validation> Presentations { get; set; } = new List<Validation>();

		[XmlElement("Definition")]
		public List<Validation> Definitions { get; set; } = new List<Validation>();

		/// <summary>
		/// Tables are TableEntry items inside one Tables wrapper element.
		/// </summary>
		[XmlArray]
		public List<TableEntry> Tables { get; set; } = new List<TableEntry>();

		/// <summary>
		/// TableGroupInfo elements repeat directly under the item, one per language.
		/// </summary>
		[XmlElement("TableGroupInfo")]
		public List<TableGroupInfo> TableGroupsInfo { get; set; } = new List<TableGroupInfo>();

		[XmlArray]
		public List<AutomaticInclude> AutomaticIncludes { get; set; } = new List<AutomaticInclude>();

		/// <summary>
		/// Each kind of validation repeats directly under the item under its own element name, and
		/// each list is empty rather than null when none are present.
		/// </summary>
		[XmlElement("Validation")]
		public List<Validation> Validations { get; set; } = new List<Validation>();

		[XmlElement("DpmValidation")]
		public List<Validation> DpmValidations { get; set; } = new List<Validation>();

		[XmlElement("FormulaLinkbaseValidation")]
		public List<Validation> FormulaLinkbaseValidations { get; set; } = new List<Validation>();

		[XmlElement("CalculationLinkbase")]
		public List<Validation> CalculationLinkbases { get; set; } = new List<Validation>();
	}
}
