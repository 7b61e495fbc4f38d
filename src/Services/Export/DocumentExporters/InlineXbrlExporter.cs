/*
 * Produces inline XBRL by handing the document to the injected export service, together with the
 * authority and that authority's IXbrlFormatSettings. There is no PrepareDocument override, so
 * unlike the Docx, Pdf and Print exporters no data objects are suppressed before export.
 */
using Common;
using Data;
using EnsureThat;
using Services.Export.Contracts;

namespace Services.Export.DocumentExporters
{
    internal sealed class InlineXbrlExporter : DocumentExporterBase
    {
        private readonly IInlineXbrlExportService _inlineXbrlExportService;
        private readonly TaxonomySelectorItem _authority;

        public InlineXbrlExporter(IInlineXbrlExportService inlineXbrlExportService, TaxonomySelectorItem authority)
        {
            Ensure.That(inlineXbrlExportService, nameof(inlineXbrlExportService)).IsNotNull();
            Ensure.That(authority, nameof(authority)).IsNotNull();

            _inlineXbrlExportService = inlineXbrlExportService;
            _authority = authority;
        }

        protected override void ExportDocument(IRatDocument document, Contracts.Models.ExportSettings exportSettings)
        {
            var settings = _authority.IXbrlFormatSettings;
            // The settings are adjusted before the export call, so the service receives the
            // document-specific values.
            SetXmlFormatSettingsToXbrl(settings, document);
            _inlineXbrlExportService.Export(document, exportSettings, settings, _authority);
        }

        private static void SetXmlFormatSettingsToXbrl(XmlFormatSettings settings, IRatDocument document)
        {
            // Only DPM documents get a decimal limit, read from the application settings; any
            // other document gets -1. The comment flag below is copied from the application
            // settings for every document.
            settings.MaxNoOfDecimalsForFixedFormatDataObjects = document.IsDPMDocument ? CustomAppSettingsSectionBase<CommonAppSettings>.Current.MaxNoOfDecimalsInFixedFormatXbrlInstance : -1;
            settings.AddComments = CustomAppSettingsSectionBase<CommonAppSettings>.Current.AddCommentsToXbrl;
        }
    }
}
