/*
 * Exports the current document as XHTML, and requires a full license on top of the base
 * conditions. Validation looks up the document's taxonomy and the authority configuration node.
 * When that authority defines file naming conventions, it supplies the xhtml parameter values that
 * GetExportSettings uses to name the file. Default settings take the suggested file path plus a
 * second value from the report file name provider.
 */
#region Usings

using Common.Extensions;
using Data;
using EnsureThat;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using Services.Export.Contracts;
using Services.Export.Contracts.Commands;
using Services.Export.Contracts.Models;
using Services.Export.Properties;
using Services.Interfaces;
using SuccincT.Functional;
using System;
using System.Threading.Tasks;
using Validation.Contracts.Models;

#endregion

namespace Services.Export.Commands
{
	internal sealed class ExportToXHtmlCommand : ExportToNonXbrlFormatCommandBase, IExportToXHtmlCommand
	{
		private readonly ILicensingService _licensingService;
		private readonly IXbrlReportFileNameProvider _xbrlReportFileNameProvider;
		private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
		private readonly ITaxonomyService _taxonomyService;
		private readonly IExportedFileNameParamsProvider _exportedFileNameParamsProvider;

		public ExportToXHtmlCommand(ILoggerFacade logger, IDocumentExportAssemblyService documentExportAssemblyService, IMessageService messageService, ICurrentDocumentService currentDocumentService, IBusyService busyService,
			Func<string, IDocumentExporter> documentNonXbrlExporterFactory, IPathSelectionService pathSelectionService, IExportedFileNameProvider exportedFileNameProvider, ISuggestedFileNameService suggestedFileNameService, 
			ILicensingService licensingService, IXbrlReportFileNameProvider xbrlReportFileNameProvider, IDocumentTaxonomyFinder documentTaxonomyFinder, ITaxonomyService taxonomyService, IExportedFileNameParamsProvider exportedFileNameParamsProvider)
			: base(logger, documentExportAssemblyService, messageService, currentDocumentService, busyService, documentNonXbrlExporterFactory, pathSelectionService, exportedFileNameProvider, suggestedFileNameService, Resources.ExportToXHtmlCommandSaveDialogFilter, "xhtml")
		{
			Ensure.That(licensingService).IsNotNull();
			Ensure.That(xbrlReportFileNameProvider).IsNotNull();
			Ensure.That(documentTaxonomyFinder).IsNotNull();
			Ensure.That(taxonomyService).IsNotNull();
			Ensure.That(exportedFileNameParamsProvider).IsNotNull();

			_licensingService = licensingService;
			_xbrlReportFileNameProvider = xbrlReportFileNameProvider;
			_documentTaxonomyFinder = documentTaxonomyFinder;
			_taxonomyService = taxonomyService;
			_exportedFileNameParamsProvider = exportedFileNameParamsProvider;
		}

		protected override bool CanExport()
		{
			// The license check runs only when the base condition already holds, because &&
			// short-circuits.
			return base.CanExport() && _licensingService.CheckAccess(LicenseType.Full);
		}

		protected override async Task<XbrlDocumentValidationResult> TryValidateDocumentAsync(IRatDocument document)
		{
			return await Task.FromResult(GetValidationResult(document));
		}

		protected override ExportSettings CreateDefaultExportSettings()
		{
			// Reuses only the path of the non-XBRL defaults; the other constructor arguments are
			// built here.
			return new ExportSettings(base.CreateDefaultExportSettings().ExportFilePath, _xbrlReportFileNameProvider.GetCipcBasedFileName(), default, default, default);
		}

		private XbrlDocumentValidationResult GetValidationResult(IRatDocument document)
		{
			const bool isXhtmlDocument = true;

			// A missing taxonomy, authority node or naming convention falls through to the fixed
			// fallback result at the end.
			if (_documentTaxonomyFinder.TryGetTaxonomy(document).Match(out var taxonomy))
			{
				var authorityId = GetAuthorityId(document, taxonomy);
				var authority = _taxonomyService.FindTaxonomyConfigurationNode(authorityId);

				if (authority != null && authority.FileNamingConvention.Match(out var conventions))
				{
					// The literal matches the extension given to the base constructor. When
					// parameter values are found, the result carries the authority and those
					// values, so naming from the convention applies. Otherwise the result has no
					// authority and false as its fourth argument, unlike the fallback.
					if (_exportedFileNameParamsProvider.TryGetParamValuesByName(conventions, "xhtml", out var xHtmlExportingParamValues))
					{
						return new XbrlDocumentValidationResult(false, authority, null, isXhtmlDocument, false, false, false, false,
							false, xHtmlExportingParamValues);
					}
					else
					{
						//блокировка создания файла
						return new XbrlDocumentValidationResult(false, null, null, false, false, false, false, false, false, null);
					}
				}
			}

			// The same fixed result that the non-XBRL base class returns.
			return new XbrlDocumentValidationResult(false, null, null, true, false, false,
				false, false, false, null);
		}

		private static string GetAuthorityId(IRatDocument document, ApplicationTaxonomy taxonomy)
		{
			// The document's default authority wins; the taxonomy's authority id is used only when
			// that option has no value.
			return document.AuthorSettings.DefaultAuthority.OrValue(taxonomy.AuthorityId);
		}
	}
}
