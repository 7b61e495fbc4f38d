/*
 * Imports the file at a given path as a report document through the injected document service. It
 * combines the author settings and units stored by InitializeProperties with per-file import
 * settings built from the path, file type and document server. InitializeProperties has to run
 * before TryGetDocument; otherwise the fields are still null when they are passed to the import.
 */
using Data;
using DevExpress.XtraRichEdit;
using Dialogs.NewDocumentWizard.Interfaces;
using EnsureThat;
using Prism.Logging;
using Services;
using Services.Interfaces;
using System;
using System.Collections.Generic;
using Common.Extensions;

namespace Dialogs.NewDocumentWizard.Services
{
	public sealed class DocumentImportService : IDocumentImportService
	{
		private IAuthorSettings _defaultSettings;
		private IEnumerable<XbrlUnit> _units;

		private readonly IRatDocumentService _documentService;
		private readonly ILoggerFacade _logger;

		public DocumentImportService(IRatDocumentService documentService, ILoggerFacade logger)
		{
			Ensure.That(documentService, nameof(documentService)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();

			_documentService = documentService;
			_logger = logger;
		}

		public void InitializeProperties(IAuthorSettings defaultSettings, IEnumerable<XbrlUnit> units)
		{
			Ensure.That(defaultSettings, nameof(defaultSettings)).IsNotNull();
			Ensure.That(units, nameof(units)).IsNotNull();

			_defaultSettings = defaultSettings;
			_units = units;
		}

		public IRatDocument TryGetDocument(string path, SupportedFileType fileType, IRichEditDocumentServer documentServer)
		{
			Ensure.That(path, nameof(path)).IsNotNullOrWhiteSpace();

			try
			{
				return _documentService.ImportDocument(new NewDocumentSettings(DocumentType.Report, _defaultSettings, _units),
					new ImportedDocumentSettings(path, fileType, documentServer));
			}
			catch (Exception e)
			{
				// Failures are not rethrown: the full exception text goes to the log and the
				// caller receives null.
				_logger.Error($"An exception during importing a document: {e}");
				return null;
			}
		}
	}
}
