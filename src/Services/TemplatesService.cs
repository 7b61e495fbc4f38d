/*
 * Lists and opens document templates, which are ".rapt" files in a folder chosen in user settings.
 * When that setting is blank, the personal documents folder is used. Listing returns nothing
 * without a full license or when the folder does not exist. Errors while listing or opening are
 * logged and turned into an empty sequence or null instead of being thrown. The folder setter
 * writes and saves the setting, so later lookups use the new path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Extensions;
using Data;
using EnsureThat;
using Prism.Logging;
using Services.Contracts;
using Services.Interfaces;

namespace Services
{
    internal sealed class TemplatesService : ITemplatesService
    {
        private const string TemplateFilePattern = "*.rapt";

        private readonly ILicensingService _licensingService;
        private readonly IRatDocumentService _documentService;
        private readonly ILoggerFacade _logger;

        public TemplatesService(ILicensingService licensingService, IRatDocumentService documentService, ILoggerFacade logger)
        {
            Ensure.That(licensingService, nameof(licensingService)).IsNotNull();
            Ensure.That(documentService, nameof(documentService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _licensingService = licensingService;
            _documentService = documentService;
            _logger = logger;
        }

        public IEnumerable<string> GetAvailableTemplateNames()
        {
            if (!_licensingService.CheckAccess(LicenseType.Full) || !Directory.Exists(GetTemplatesDefaultFolder()))
            {
                return Enumerable.Empty<string>();
            }

            try
            {
                // GetFiles runs eagerly inside the try, so directory errors are caught here. Names
                // are returned without extension, matching what TryGetTemplateByName expects
                // before it re-appends ".rapt".
                return Directory.GetFiles(GetTemplatesDefaultFolder(), TemplateFilePattern).Select(Path.GetFileNameWithoutExtension);
            }
            catch (Exception exception)
            {
                _logger.Error($"An error occurred when reading templates: {exception}");

                return Enumerable.Empty<string>();
            }
        }

        public IRatDocument TryGetTemplateByName(string templateName)
        {
            Ensure.That(templateName, nameof(templateName)).IsNotNull();

            try
            {
                // The template is opened with the new-document-wizard data bundle rather than as a
                // normal document.
                var document = _documentService.OpenExistingDocument(Path.Combine(GetTemplatesDefaultFolder(), templateName + ".rapt"), RatDocumentDataBundle.NewDocumentWizardData, false);

                // A document whose title is null or empty is not treated as a template, so the
                // caller gets null just as on an error.
                return string.IsNullOrEmpty(document.Title) ? null: document;
            }
            catch (Exception exception)
            {
                _logger.Error($"An error occurred when reading templates: {exception}");

                return null;
            }            
        }

        public string GetTemplatesDefaultFolder()
        {
            // A whitespace-only setting counts as unset.
            if (string.IsNullOrWhiteSpace(Common.Properties.Settings.Default.DefaultTemplateFolder))
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            return Common.Properties.Settings.Default.DefaultTemplateFolder;
        }

        public void SetTemplatesDefaultFolder(string path)
        {
            Ensure.That(path, nameof(path)).IsNotNullOrWhiteSpace();

            Common.Properties.Settings.Default.DefaultTemplateFolder = path;
            // Save persists the user setting so the chosen folder is used again in later sessions.
            Common.Properties.Settings.Default.Save();
        }
    }
}
