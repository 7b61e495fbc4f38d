/*
 * Wraps another IDocumentAssemblyService and passes both assembly and orphaned-tag deletion
 * straight to it, returning the inner result as is. A private helper can write an assembly
 * result's single-segment content to a XAML file.
 */
using Data;
using Data.DocumentSegments;
using DocumentSegments.Services.Models;
using EnsureThat;
using SuccincT.Functional;
using System.Collections.Generic;
using System.IO;
using Telerik.Windows.Documents.FormatProviders.Xaml;

namespace DocumentSegments.Services
{
    internal sealed class DebugDocumentAssemblyService : IDocumentAssemblyService
    {
        private readonly IDocumentAssemblyService _documentAssemblyService;

        public DebugDocumentAssemblyService(IDocumentAssemblyService documentAssemblyService)
        {
            // A null inner service is rejected here, so every forwarded call has a target.
            Ensure.That(documentAssemblyService, nameof(documentAssemblyService)).IsNotNull();
            _documentAssemblyService = documentAssemblyService;
        }

        public DocumentAssemblyResult AssembleDocumentFromSegments(
            IRatDocument document,
            bool shouldShowHiddenSectionContent = false)
        {
            var result = _documentAssemblyService.AssembleDocumentFromSegments(document, shouldShowHiddenSectionContent);

            return result;
        }

        public void DeleteOrphanedTagsByAnchorIds(
            IRatDocument document,
            IReadOnlyCollection<string> tagAnchorIds)
        {
            _documentAssemblyService.DeleteOrphanedTagsByAnchorIds(document, tagAnchorIds);
        }

        private static void SerializeToFile(DocumentAssemblyResult result)
        {
            var xamlSerializer = new XamlFormatProvider();
            // FileMode.Create replaces any existing file of that name, in the current working
            // directory.
            using (var fileStream = new FileStream("AssembledDocument_Debug.xml", FileMode.Create))
            {
                // Only the content returned by GetSingleSegmentContent for the result's segments
                // is exported.
                xamlSerializer.Export(result.Document.DocumentSegments.GetSingleSegmentContent(), fileStream);
            }
        }
    }
}
