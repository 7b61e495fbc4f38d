/*
 * Exports a document as XBRL through the injected service. It uses the authority's
 * XbrlFormatSettings and an optional XML envelope, which is passed along unchanged. There is no
 * PrepareDocument override, so the only change to the document is the removal of non-reportable
 * items inside ExportDocument.
 */
using EnsureThat;
using Data;
using Services.Export.Contracts;
using SuccincT.Options;

namespace Services.Export.DocumentExporters
{
    internal sealed class XbrlExporter : DocumentExporterBase
    {
        private readonly IXbrlExportService _xbrlExportService;
        private readonly TaxonomySelectorItem _authority;
        private readonly Option<XmlEnvelope> _xmlEnvelope;

        public XbrlExporter(IXbrlExportService xbrlExportService, TaxonomySelectorItem authority, Option<XmlEnvelope> xmlEnvelope)
        {
            Ensure.That(xbrlExportService, nameof(xbrlExportService)).IsNotNull();
            Ensure.That(authority, nameof(authority)).IsNotNull();
            Ensure.That(xmlEnvelope, nameof(xmlEnvelope)).IsNotNull();

            _xbrlExportService = xbrlExportService;
            _authority = authority;
            _xmlEnvelope = xmlEnvelope;
        }

        protected override void ExportDocument(IRatDocument document, Contracts.Models.ExportSettings exportSettings)
        {
            var settings = _authority.XbrlFormatSettings;
            // Non-reportable items are removed from the document itself before the settings are
            // adjusted and the service runs.
            document.RemoveAllNonReportableItems();
            SetXmlFormatSettingsToXbrl(settings, document);
            _xbrlExportService.Export(document, exportSettings, settings, _authority, _xmlEnvelope);
        }

        private static void SetXmlFormatSettingsToXbrl(XmlFormatSettings settings, IRatDocument document)
        {
            // DPM documents get the configured decimal limit and all others get -1; the comment
            // flag is copied from the application settings for every document.
            settings.MaxNoOfDecimalsForFixedFormatDataObjects = document.IsDPMDocument
                ? Common.CustomAppSettingsSectionBase<Common.CommonAppSettings>.Current.MaxNoOfDecimalsInFixedFormatXbrlInstance
                : -1;
            settings.AddComments = Common.CustomAppSettingsSectionBase<Common.CommonAppSettings>.Current.AddCommentsToXbrl;
        }
    }
}
