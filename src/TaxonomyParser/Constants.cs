/*
 * Shared string constants for the parser: file and folder names it looks for, the default language
 * code, XML attribute and element names, and XBRL role URIs.
 */
namespace TaxonomyParser
{
	public static class Constants
	{
		public const string XmlExtension = ".xml";
		/// <summary>
		/// TaxonomyModule.LanguageCodes returns this as its only entry when no language list is
		/// configured.
		/// </summary>
		public const string EnglishLanguageCode = "en";
		public const string LanguageCodeAttributeName = "LanguageCode";
		public const string PrecisionContainerElementName = "PrecisionSettings";
		public const string TaxonomyParserConfigFileName = "TaxonomyParser.config";
		public const string TaxonomyConfigurationFileName = "TaxonomyConfiguration.xml";
		public const string TaxonomyMetadataFileName = "TaxonomyMetadata.xml";
		public const string FixedFormatTaxonomiesConfigFileName = "FixedFormatTaxonomies.config";
		public const string FreeFormatTaxonomiesConfigFileName = "FreeFormatTaxonomies.config";
		public const string ConfigurationFolderName = "Configuration";

		public const string NullableDefinitionArcName = "NullHypercube";
		public const string DefaultLinkbaseRefRole = "http://www.xbrl.org/2003/role/LinkbaseRef";
		public const string GenericLinkLabelRole = "http://www.xbrl.org/2008/role/label";
	}
}
