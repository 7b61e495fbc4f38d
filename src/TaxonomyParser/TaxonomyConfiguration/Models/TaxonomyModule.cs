/*
 * XML-serializable settings for one taxonomy module: names, precision settings, rule file names,
 * behaviour flags and its entry points. Two semicolon-separated attribute strings are turned into
 * lists by getter-only properties that parse again on every access and return a new list each
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	[System.Serializable]
	public class TaxonomyModule
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string ShortName { get; set; }

		/// <summary>
		/// No XmlAttribute, so this is read from a child element.
		/// </summary>
		public System.Guid UniqueId { get; set; }

		[XmlAttribute]
		public string EntriesCompatible { get; set; }

		/// <summary>
		/// Precision elements sit inside a PrecisionSettings wrapper, the same name as
		/// Constants.PrecisionContainerElementName.
		/// </summary>
		[XmlArray("PrecisionSettings")]
		[XmlArrayItem("Precision")]
		public List<Precision> Precisions { get; set; } = new List<Precision>();

		[XmlAttribute]
		public string LanguageCodesListString { get; set; }

		/// <summary>
		/// Getter-only, so XmlSerializer skips it; the string property is what is stored.
		/// </summary>
		public IReadOnlyList<string> LanguageCodes
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(LanguageCodesListString))
				{
					// Each segment is trimmed: " en; de" gives ["en", "de"], while "en;de;" also
					// keeps a trailing empty string.
					return LanguageCodesListString.Split(';').Select(lc => lc.Trim()).ToList();
				}

				// A missing or blank string falls back to English alone.
				return new List<string> { Constants.EnglishLanguageCode };
			}
		}

		[XmlAttribute]
		public string FolderName { get; set; }

		[XmlAttribute]
		public string ModuleToReplaceTaxonomyConfigurationFilePath { get; set; }

		[XmlAttribute]
		public string RcCodesBasedValidationRulesFileName { get; set; }

		[XmlAttribute]
		public string FormulaLinkbaseValidationRulesFileName { get; set; }

		[XmlAttribute]
		public string CalculationLinkbaseFileName { get; set; }

		/// <summary>
		/// Defaults to true when the attribute is absent, unlike the other flags here.
		/// </summary>
		[XmlAttribute]
		public bool ShouldProcessNullableDefinitionArcs { get; set; } = true;

		[XmlAttribute]
		public bool ShouldExplicitlyAddTableCodeToLabels { get; set; } = false;

		[XmlAttribute]
		public bool ShouldUseSeparateTableCodeInLayouts { get; set; } = false;

		[XmlAttribute]
		public bool IsTaxonomyExtensionSupported { get; set; } = false;

		[XmlAttribute]
		public bool IsEsefBasedTaxonomy { get; set; } = false;

		[XmlAttribute]
		public bool IsDefault { get; set; }

		[XmlAttribute]
		public string HiddenTagNamesListString { get; set; }

		public IReadOnlyList<string> HiddenTagNames
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(HiddenTagNamesListString))
				{
					return HiddenTagNamesListString.Split(';').Select(x => x.Trim()).ToList();
				}

				// A blank or missing string yields an empty list, not null.
				return new List<string>();
			}
		}

		/// <summary>
		/// No initializer here, unlike Precisions.
		/// </summary>
		[XmlElement("EntryPoint")]
		public List<EntryPoint> EntryPoints { get; set; }
	}
}
