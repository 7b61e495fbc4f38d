/*
 * Carries the inputs for opening one document file and decides which named document elements
 * should be loaded. The constructor validates its arguments and flags legacy files from the path's
 * extension. It then copies the requested element names into a set that ShouldReadElement
 * consults, where an empty set means every element is read. ShouldReadDocumentSegmentsContent is
 * fixed before non-legacy files drop DocumentData from the set, so that order of steps must stay.
 */
using Data;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using EnsureThat;
using static EnsureThat.Ensure;

namespace Services.Serialization.Contracts.DocumentOpening
{
    public sealed class OpenFileSettings
    {
        private readonly ISet<string> _requiredElements;

        public OpenFileSettings(IRatDocument documentSeed,
                                string filePathToOpen,
                                IEnumerable<string> requiredElements,
                                bool shouldDocumentBeLoadedIntoUi,
                                bool openFileInBackground)
        {
            That(documentSeed, nameof(documentSeed)).IsNotNull();
            That(filePathToOpen, nameof(filePathToOpen)).IsNotNullOrWhiteSpace();
            That(requiredElements, nameof(requiredElements)).IsNotNull();

            DocumentSeed = documentSeed;
            FilePathToOpen = filePathToOpen;
            IsLegacyFile = FileExtensions.IsLegacyDocument(filePathToOpen);

            // Copying into a hash set collapses duplicate names and keeps later changes to the
            // caller's sequence out. Matching uses the default case-sensitive string comparison.
            _requiredElements = requiredElements.ToHashSet();

            OpenFileInBackground = openFileInBackground;
            ShouldDocumentBeLoadedIntoUi = shouldDocumentBeLoadedIntoUi;

            ShouldReadDocumentSegmentsContent = ShouldReadElement(RatDocumentElements.DocumentData);

            AdaptRequiredElementsToFileType();
        }

        public IRatDocument DocumentSeed { get; }
        public string FilePathToOpen { get; }
        public bool IsLegacyFile { get; }
        public bool OpenFileInBackground { get; }
        public bool ShouldDocumentBeLoadedIntoUi { get; }
        public bool ShouldReadDocumentSegmentsContent { get; }

        public bool ShouldReadElement(string elementName)
        {
            return !_requiredElements.Any() || _requiredElements.Contains(elementName);
        }

        private void AdaptRequiredElementsToFileType()
        {
            if (IsLegacyFile)
                return;

            _requiredElements.Remove(RatDocumentElements.DocumentData);
        }
    }
}
