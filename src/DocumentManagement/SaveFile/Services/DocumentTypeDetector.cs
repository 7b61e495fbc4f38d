using Common.Helpers;
using Data;
using EnsureThat;
using System;

namespace DocumentManagement.SaveFile.Services
{
    /// <summary>
    /// Class providing a way to determine document type.
    /// </summary>
    /// <seealso cref="DocumentManagement.SaveFile.Services.IDocumentTypeDetector" />
    internal sealed class DocumentTypeDetector : IDocumentTypeDetector
    {
        /// <summary>
        /// Gets the type of the document.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>The document type value.</returns>
        /// <exception cref="ArgumentNullException">filePath</exception>
        public DocumentType GetDocumentType(string filePath)
        {
            // Null, empty or whitespace paths are rejected before classification.
            Ensure.That(filePath, "filePath").IsNotNullOrWhiteSpace();

            // Report is checked first, so a path matching both report and template is classified
            // as Report; a path matching neither gives NotSet.
            return FileHelper.IsReport(filePath) 
                ? DocumentType.Report 
                : FileHelper.IsTemplate(filePath) 
                    ? DocumentType.Template 
                    : DocumentType.NotSet;
        }
    }
}
