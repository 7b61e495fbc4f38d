/*
 * Opens, imports and saves documents. Opening and saving go to the opening, legacy opening or
 * saving service given at construction, while imports are done here. An import loads a Word
 * OpenXml or HTML file into a rich edit document server's Document, then removes anchor bookmarks
 * inside one document update. One Import overload creates its own server from the document factory
 * and returns the loaded Document. The other fills a server supplied by the caller and returns
 * nothing, so the caller reads the result from that server.
 */
using System;
using System.IO;
using System.Linq;

using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;

using EnsureThat;

using Common.DevExpressExtensions;
using Data;
using Data.Interfaces;
using Services.Interfaces;
using Services.Properties;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.DocumentOpening;

namespace Services
{
    internal sealed class FileService : IFileService, Contracts.IFileService
    {
        private readonly IDocumentFactory _documentFactory;
        private readonly IDocumentOpeningService _documentOpeningService;
        private readonly ILegacyDocumentOpeningService _legacyDocumentOpeningService;
        private readonly IDocumentSavingService _documentSavingService;

        public FileService(IDocumentFactory documentFactory, IDocumentOpeningService documentOpeningService, ILegacyDocumentOpeningService legacyDocumentOpeningService, IDocumentSavingService documentSavingService)
        {
            Ensure.That(documentFactory, nameof(documentFactory)).IsNotNull();
            Ensure.That(documentOpeningService, nameof(documentOpeningService)).IsNotNull();
            Ensure.That(legacyDocumentOpeningService, nameof(legacyDocumentOpeningService)).IsNotNull();
            Ensure.That(documentSavingService, nameof(documentSavingService)).IsNotNull();
            
            _documentFactory = documentFactory;
            _documentOpeningService = documentOpeningService;
            _legacyDocumentOpeningService = legacyDocumentOpeningService;
            _documentSavingService = documentSavingService;
        }

        public IRatDocument Open(OpenFileSettings openFileSettings)
        {
            // The IsLegacyFile flag alone picks the service, and the same settings object is
            // passed on unchanged to whichever one is chosen.
            return openFileSettings.IsLegacyFile
                ? _legacyDocumentOpeningService.Open(openFileSettings)
                : _documentOpeningService.Open(openFileSettings);
        }
        
        public Document Import(string fileToImport, SupportedFileType fileType)
        {
            // The factory is asked for a new server on every call, and the Document returned is
            // that server's own Document.
            var importedDocumentContent = GetImportedDocumentContent(fileToImport, fileType, _documentFactory.CreateDocumentServer());
            RemoveUnsupportedBookmarks(importedDocumentContent);
            return importedDocumentContent;
        }

        public void Import(string fileToImport, SupportedFileType fileType, IRichEditDocumentServer documentServer)
        {
            // Loads into the caller's server, so the imported content is read back afterwards from
            // documentServer.Document.
            var importedDocument = GetImportedDocumentContent(fileToImport, fileType, documentServer);
            RemoveUnsupportedBookmarks(importedDocument);
        }

        public void Save(IRatDocument fileToSave, string destinationPath, string tempArchiveFile)
        {
            _documentSavingService.Save(fileToSave, destinationPath, tempArchiveFile);
        }
        
        private static Document GetImportedDocumentContent(string fileToImport, SupportedFileType fileType, IRichEditDocumentServer documentServer)
        {
            var importedDocument = documentServer.Document;
            // Only the file name, not the full path, goes into the error messages below.
            var fileName = Path.GetFileName(fileToImport);
            switch (fileType)
            {
                case SupportedFileType.WordDocX:
                    // Any failure from LoadDocument, whatever its type, is replaced by an
                    // InvalidOperationException carrying the file name, and the original exception
                    // is not attached as the inner exception.
                    try
                    {
                        importedDocument.LoadDocument(fileToImport, DocumentFormat.OpenXml);
                    }
                    catch
                    {
                        throw new InvalidOperationException(string.Format(Resources.FileServiceMaj0Min1NewWordInvalidOrCurrentlyOpenMessage, fileName));
                    }
                    break;
                case SupportedFileType.Html:
                    try
                    {
                        importedDocument.LoadDocument(fileToImport, DocumentFormat.Html);
                    }
                    catch
                    {
                        throw new InvalidOperationException(string.Format(Resources.FileServiceMaj0Min1NewHTMLInvalidOrCurrentlyOpenMessage, fileName));
                    }
                    break;
                default:
                    // Any file type other than WordDocX and Html ends here with
                    // NotSupportedException, before anything is loaded.
                    throw new NotSupportedException(Resources.FileServiceMaj0Min1NewWordFileNotSupportedMessage);
            }

            return importedDocument;
        }

        /// <summary>
        /// Removes unsupported bookmarks from a document.
        /// </summary>
        /// <remarks>This allows for better user experience when there is copy/paste from within an instance
        /// document into a fragment document.
        /// </remarks>
        /// <param name="document">The document from which the unsupported bookmarks are to be removed</param>
        private static void RemoveUnsupportedBookmarks(Document document)
        {
            document.UpdateDocument(sd =>
                {
                    // The matching bookmarks are copied into a list first, because removing them
                    // while enumerating the live Bookmarks collection would change that collection
                    // during iteration.
                    foreach (var bookmark in sd.Bookmarks.Where(b => b.IsAnchorBookmark()).ToList())
                    {
                        sd.Bookmarks.Remove(bookmark);
                    }
                });
        }
    }
}
