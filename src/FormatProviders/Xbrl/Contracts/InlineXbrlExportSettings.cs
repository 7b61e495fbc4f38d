/*
 * Carries the options an inline XBRL exporter reads. The public constructor checks and fills every
 * option, while the XHTML factory uses the private constructor to set only the title and turn
 * inline XBRL markup off. Instances can't be changed from outside once built.
 */
using Data;
using EnsureThat;

namespace FormatProviders.Xbrl.Contracts
{
    #region Classes

    public sealed class InlineXbrlExportSettings
    {
        #region Public

        /// <summary>
        /// Instances built here keep Namespace, LanguageCode and ValueToZeroTransformationRule null
        /// and every other flag false, so the public constructor's checks do not hold for them.
        /// </summary>
        public static InlineXbrlExportSettings CreateInlineXbrlExportSettingsForXHtmlExport(string title)
        {
            return new InlineXbrlExportSettings
            {
                TitleElementValue = title,
                ShouldExportInlineXbrlMarkup = false
            };
        }

        /// <summary>
        /// Defaults to true, so every instance from the public constructor exports markup; only the
        /// factory above clears it.
        /// </summary>
        public bool ShouldExportInlineXbrlMarkup { get; private set; } = true;

        #endregion // Public

        #region Private

        private InlineXbrlExportSettings() { }

        #endregion // Private

        public InlineXbrlExportSettings(bool useXmlHeader, string @namespace, string titleElementValue, ValueToZeroTransformationRule valueToZeroTransformationRule, bool shouldAddLanguageAttributeToRoot, string languageCode, bool shouldUseCurrentScreenResolution, string extensionPackageFileNameBase, string year)
        {
            // A null, empty or whitespace namespace or language code, or a null rule, throws here;
            // title, package file name base and year are not checked and may be null.
            Ensure.That(@namespace, nameof(@namespace)).IsNotNullOrWhiteSpace();
            Ensure.That(valueToZeroTransformationRule, nameof(valueToZeroTransformationRule)).IsNotNull();
            Ensure.That(languageCode, nameof(languageCode)).IsNotNullOrWhiteSpace();

            UseXmlHeader = useXmlHeader;
            Namespace = @namespace;
            TitleElementValue = titleElementValue;
            ValueToZeroTransformationRule = valueToZeroTransformationRule;
            ShouldAddLanguageAttributeToRoot = shouldAddLanguageAttributeToRoot;
            LanguageCode = languageCode;
            ShouldUseCurrentScreenResolution = shouldUseCurrentScreenResolution;
            ExtensionPackageFileNameBase = extensionPackageFileNameBase;
            Year = year;
        }

        public bool UseXmlHeader { get; }
        public string Namespace { get; }
        public string TitleElementValue { get; private set; }
        public ValueToZeroTransformationRule ValueToZeroTransformationRule { get; }
        public bool ShouldAddLanguageAttributeToRoot { get; }
        public string LanguageCode { get; }
        public bool ShouldUseCurrentScreenResolution { get; }
        public string ExtensionPackageFileNameBase { get; }

        public string Year { get; }
    }

    #endregion // Classes
}
