/*
 * Builds the base file name for an exported XBRL report from the current entity and the current
 * document's closing period start date. A CIPC authority gives "Name - Identifier - yyyy", with
 * slashes in the identifier turned into dashes. A taxonomy that supports extensions gives
 * "Identifier-yyyy-MM-dd-language". Any other case gives "Identifier(Name) - yyyy-MM-dd" followed
 * by the current local date and time.
 */
using System;
using EnsureThat;
using Data;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Export.Contracts;

namespace Services.Export
{
    internal sealed class XbrlReportFileNameProvider : IXbrlReportFileNameProvider
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly IReportingSettingsService _reportingSettingsService;
        private readonly IXbrlExportFormatResolutionService _xbrlExportFormatResolutionService;

        public XbrlReportFileNameProvider(ICurrentDocumentService currentDocumentService, IDocumentTaxonomyFinder documentTaxonomyFinder,
            IReportingSettingsService reportingSettingsService, IXbrlExportFormatResolutionService xbrlExportFormatResolutionService)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
            Ensure.That(reportingSettingsService, "reportingSettingsService").IsNotNull();
            Ensure.That(xbrlExportFormatResolutionService, "xbrlExportFormatResolutionService").IsNotNull();

            _currentDocumentService = currentDocumentService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _reportingSettingsService = reportingSettingsService;
            _xbrlExportFormatResolutionService = xbrlExportFormatResolutionService;
        }

        /// <summary>
        /// The CIPC check comes first, so extension support is consulted only for other
        /// authorities. The language comes from the taxonomy that the finder resolves for the
        /// current document.
        /// </summary>
        public string GetFileName(TaxonomySelectorItem authority)
        {
            if (!_xbrlExportFormatResolutionService.IsCipcTaxonomy(authority))
            {
                if (!_documentTaxonomyFinder.DoesTaxonomySupportExtension(_currentDocumentService.CurrentDocument))
                {
                    return GetDefaultFileName();
                }

                return GetExtensionPackageFileName(_documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument).Language);
            }

            return GetCipcBasedFileName();
        }

        public string GetCipcBasedFileName()
        {
            return GetCipcBasedEntityFileNamePart() + " - " + GetCurrentPeriodClosingStartDateFileNamePart("yyyy");
        }

        private string GetCipcBasedEntityFileNamePart()
        {
            // Slashes in the identifier become dashes because "/" would otherwise act as a path
            // separator in the file name.
            return _reportingSettingsService.CurrentEntity.Name + " - " + _reportingSettingsService.CurrentEntity.EntityIdentifier.Replace("/", "-");
        }

        private string GetExtensionPackageFileName(string languageCode)
        {
            return _reportingSettingsService.CurrentEntity.EntityIdentifier + "-"
                                                                            + GetCurrentPeriodClosingStartDateFileNamePart("yyyy-MM-dd") + "-"
                                                                            + languageCode;
        }

        private string GetDefaultFileName()
        {
            return GetCurrentEntityFileNamePart() + " - " + GetCurrentPeriodClosingStartDateFileNamePart("yyyy-MM-dd") + " " + GetCurrentDateFileNamePart();
        }

        private string GetCurrentEntityFileNamePart()
        {
            return _reportingSettingsService.CurrentEntity.EntityIdentifier + "(" + _reportingSettingsService.CurrentEntity.Name + ")";
        }

        /// <summary>
        /// Every date part in these names comes from the current document's closing period start
        /// date, formatted with the given pattern.
        /// </summary>
        private string GetCurrentPeriodClosingStartDateFileNamePart(string format)
        {
            return _currentDocumentService.CurrentDocument.GetCurrentPeriodClosingStartDate().ToString(format);
        }

        private static string GetCurrentDateFileNamePart()
        {
            // The escaped h, m and s are literal letters, so a time of 14:05:09 ends the name with
            // "14h05m09s", and the name contains no colons.
            return DateTime.Now.ToString("yyyy-MM-dd HH\\hmm\\mss\\s");
        }
    }
}
