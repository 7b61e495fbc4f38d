/*
 * Holds an author's default settings for new documents: jurisdiction, authority, taxonomy, entry
 * point, fonts, currency, scales, format culture and a set of boolean flags. The optional string
 * settings are SuccincT Option values that start as None. The helper methods derive a schema
 * reference, a namespace prefix and a namespace from TaxonomyExtensionUri, and fall back to "ra"
 * or Constants.DefaultNamespace when no URI is set. Only DefaultCurrencyUnit,
 * DefaultDestinationScale and DefaultSourceDataScale raise change notifications; the other
 * properties are plain auto-properties. Clone builds a copy through ValueInjecter's Mapper.
 */
using Omu.ValueInjecter;
using Common.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using SuccincT.Options;
using Common.Constants;
using Common;
using Common.ViewModelInfrastructure;
using System.Xml.Serialization;

namespace Data
{
    [Serializable()]
    public sealed class AuthorSettings : NotifyPropertyChanged, IAuthorSettings
    {
        /// <summary>
        /// The default jurisdiction for new documents.
        /// </summary>
        public Option<string> DefaultJurisdiction { get; set; } = Option<string>.None();
        /// <summary>
        /// The default authority for new documents.
        /// </summary>
        public Option<string> DefaultAuthority { get; set; } = Option<string>.None();
        /// <summary>
        /// The default taxonomy identifier for new documents.
        /// </summary>
        public Option<string> TaxonomyId { get; set; } = Option<string>.None();
        /// <summary>
        /// The default template (entry point) identifier for new documents.
        /// </summary>
        public Option<string> EntryPointId { get; set; } = Option<string>.None();

        /// <summary>
        /// Stays None until it is set. TryGetTaxonomyExtensionUri, the schema reference, the prefix
        /// and the namespace helpers all read it.
        /// </summary>
        public Option<string> TaxonomyExtensionUri { get; set; } = Option<string>.None();

        private string _defaultCurrencyUnit;

        private IScale _defaultDestinationScale;

        private IScale _defaultSourceDataScale;

        public Option<string> DateCustomFormat { get; set; } = Option<string>.None();

        /// <summary>
        /// Destination scale starts at Scale.Millions and XBRL output starts as required. Every
        /// other boolean starts false, and the source scale and currency unit start null.
        /// </summary>
        public AuthorSettings()
        {
            DefaultDestinationScale = Scale.Millions;
            IsXbrlOutputRequired = true;
        }

        public FontFamily DefaultFont { get; set; }

        public double DefaultFontSize { get; set; }

        public string DefaultCurrencyUnit
        {
            get { return _defaultCurrencyUnit; }
            set
            {
                _defaultCurrencyUnit = value;
                OnPropertyChanged("DefaultCurrencyUnit");
            }
        }

        public IScale DefaultDestinationScale
        {
            get { return _defaultDestinationScale; }
            set
            {
                _defaultDestinationScale = value;
                OnPropertyChanged("DefaultDestinationScale");
            }
        }

        public IScale DefaultSourceDataScale
        {
            get { return _defaultSourceDataScale; }
            set
            {
                _defaultSourceDataScale = value;
                OnPropertyChanged("DefaultSourceDataScale");
            }
        }

        public bool IsXbrlOutputRequired { get; set; }

        public bool IsStatementOfFinancialPositionCurrentNonCurrent { get; set; }

        public bool IsStatementOfProfitAndLossDisclosedSeparately { get; set; }

        public bool IsProfitOrLossFunction { get; set; }

        public bool IsOtherComprehensiveIncomeNetOfTax { get; set; }

        public bool IsStatementOfCashFlowsDirect { get; set; }

        public bool ShouldAutomateTemplateTotalsAndSubtotals { get; set; }

        public string DefaultTemplateFolder { get; set; }

        public bool UpdateRules { get; set; }

        public bool LinkTags { get; set; }

        public bool LinkDataAdaptor { get; set; }

        public bool LinkSourceScale { get; set; }

        public bool LinkDestinationScale { get; set; }

        public bool LinkSignificantDecimals { get; set; }

        public bool LinkFormat { get; set; }

        public bool LinkConnectionSettingsFromTemplate { get; set; }

        public bool LinkReverseSignage { get; set; }

        public bool LinkDoNotPrint { get; set; }

        public string DefaultFormatCulture { get; set; }
        
        /// <summary>
        /// Copies only the font, font size, source scale, currency unit, template folder, format
        /// culture and date format from authorSettings. Jurisdiction, authority, taxonomy, entry
        /// point, extension URI, destination scale and every boolean flag keep their current
        /// values.
        /// </summary>
        public void Initialize(IAuthorSettings authorSettings)
        {

            DefaultFont = authorSettings.DefaultFont;
            DefaultFontSize = authorSettings.DefaultFontSize;
            DefaultSourceDataScale = authorSettings.DefaultSourceDataScale;
            DefaultCurrencyUnit = authorSettings.DefaultCurrencyUnit;
            DefaultTemplateFolder = authorSettings.DefaultTemplateFolder;
            DefaultFormatCulture = authorSettings.DefaultFormatCulture;
            DateCustomFormat = authorSettings.DateCustomFormat;
        }

        public string TryGetTaxonomyExtensionUri()
        {
            // Turns None into null so that callers can test the result with ordinary string
            // checks.
            return  TaxonomyExtensionUri.OrValue(() => null);
        }
        
        /// <summary>
        /// Resolves the relative path "xbrl/{year}/{base}.xsd" against the extension URI, with the
        /// path built by Path.Combine. Standard URI resolution replaces the base's last segment
        /// when the base has no trailing slash. When no URI is set, result is null and the method
        /// returns false.
        /// </summary>
        public bool TryGetTaxonomyExtensionSchemaRef(string extensionPackageFileNameBase, string year, out string result)
        {
            var uriValue = TryGetTaxonomyExtensionUri();
            Uri uri;
            result = !String.IsNullOrWhiteSpace(uriValue) && Uri.TryCreate(new Uri(uriValue), Path.Combine("xbrl", year, extensionPackageFileNameBase + ".xsd") , out uri)
                ? uri.AbsoluteUri
                : null;
            return !String.IsNullOrWhiteSpace(result);
        }

        public string GetExtensionPrefixOrDefault()
        {
        
            // When a URI is present it is passed to GetExtensionPrefix; when the Option is None,
            // "ra" is returned.
            return TaxonomyExtensionUri.MatchResult(GetExtensionPrefix, "ra");
        }



        public string GetExtensionNamespaceOrDefault()
        {
            return GetRawExtensionNamespaceOrDefault().TrimEnd(Character.ForwardSlash);
        }

        public string GetRawExtensionNamespaceOrDefault()
        {
            // Unlike GetExtensionNamespaceOrDefault, this keeps any trailing slash.
            return TaxonomyExtensionUri.OrValue(Constants.DefaultNamespace);
        }

        public object Clone()
        {
            return Mapper.Map<AuthorSettings>(this, null);
        }

        private static string GetExtensionPrefix(string uriValue)
        {
            var parts = new Uri(uriValue).Host.Split('.');

            // A host made of the single label "www" keeps "www", because the Length > 1 test
            // fails.
            var possiblePrefix = parts.Length > 1 && parts[0] == "www" ? parts.Skip(1).First() : parts.First();

            return !String.IsNullOrWhiteSpace(possiblePrefix) && !possiblePrefix.All(char.IsDigit)
                ? possiblePrefix
                : "ra";
        }
    }
}
