/*
 * Collects what the save dialog needs and returns the path that the path selection service yields.
 * The suggested name comes from the document and the starting folder from the requested type. The
 * filters depend on the requested type, the document's current type and whether its taxonomy
 * supports extensions.
 */
using System;
using Common.Properties;
using Data;
using EnsureThat;
using Services.Application.Contracts;
using Services.Contracts;

namespace DocumentManagement.SaveFile.Services
{
    internal sealed class SaveFilePathSelectionService : ISaveFilePathSelectionService
    {
        #region Fields

        private readonly IPathSelectionService _pathSelectionService;
        private readonly ISuggestedFileNameService _suggestedFileNameService;

        #endregion

        #region Constructors

        public SaveFilePathSelectionService(IPathSelectionService pathSelectionService, ISuggestedFileNameService suggestedFileNameService)
        {
            Ensure.That(pathSelectionService, nameof(pathSelectionService)).IsNotNull();
            Ensure.That(suggestedFileNameService, nameof(suggestedFileNameService)).IsNotNull();

            _pathSelectionService = pathSelectionService;
            _suggestedFileNameService = suggestedFileNameService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The suggested name depends only on the document, not on the requested type; whatever
        /// TryGetSavePath returns, including a null or empty path, is passed back unchanged.
        /// </summary>
        public string GetSaveFilePath(IRatDocument document, DocumentType documentType, bool doesTaxonomySupportExtension)
        {
            var suggestedFileName = _suggestedFileNameService.GetDefaultFileName(document);

            var initialFolder = GetInitialFolder(documentType);
            var (pathFilter, pathFilterIndex) = GetFilters(document, documentType, doesTaxonomySupportExtension);

            return _pathSelectionService.TryGetSavePath(suggestedFileName, initialFolder, pathFilter, pathFilterIndex);
        }

        /// <summary>
        /// Only templates get a starting folder, the configured default template folder; every
        /// other type passes null.
        /// </summary>
        private static string GetInitialFolder(DocumentType documentType)
        {
            switch (documentType)
            {
                case DocumentType.Template:
                    return Settings.Default.DefaultTemplateFolder;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the preselected filter and the filter list. If the taxonomy supports extensions,
        /// only report files are offered, whatever type was requested.
        /// </summary>
        private static (PathFilter, PathFilter) GetFilters(IRatDocument document, DocumentType documentType, bool doesTaxonomySupportExtension)
        {
            if (doesTaxonomySupportExtension)
            {
                return (PathFilter.ReportFile, PathFilter.ReportFile);
            }

            // Filters are flag values combined with |. Example: a NotSet request for a template
            // document preselects TemplateFile among ReportFile, TemplateFile and AllFiles. Any
            // document type other than Report, NotSet included, takes that template branch.
            switch (documentType)
            {
                // NotSet offers all filters. The preselected one follows the document's current
                // type.
                case DocumentType.NotSet:
                    return document.Type == DocumentType.Report
                        ? (PathFilter.ReportFile, PathFilter.ReportFile | PathFilter.TemplateFile | PathFilter.AllFiles)
                        : (PathFilter.TemplateFile, PathFilter.ReportFile | PathFilter.TemplateFile | PathFilter.AllFiles);

                case DocumentType.Report:
                    return (PathFilter.ReportFile, PathFilter.ReportFile);

                case DocumentType.Template:
                    return (PathFilter.TemplateFile, PathFilter.TemplateFile);

                default:
                    // Reached only for enum values outside NotSet, Report and Template, and only
                    // after the extension check, so an extension-supporting taxonomy never throws
                    // here.
                    throw new ArgumentOutOfRangeException($"Unknown '{documentType}' document type");
            }
        }

        #endregion
    }
}
