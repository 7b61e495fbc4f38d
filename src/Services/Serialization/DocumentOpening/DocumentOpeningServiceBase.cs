/*
 * Opens a document archive and fills the seed document from settings rather than creating a new
 * one. The archive stays open while the document entry's XML is read element by element and, if
 * asked for, while the subclass loads segment contents from the same archive. Reconciliation runs
 * only after the archive is closed. Subclasses supply the entry name, an optional fixed version
 * and the segment loading step.
 */
using System;
using System.Xml;
using Data;
using EnsureThat;
using Ionic.Zip;
using Services.Helpers;
using Services.Serialization.Contracts;
using Services.Serialization.Contracts.DocumentOpening;
using Services.Serialization.Properties;
using SuccincT.Options;
using Tagging.Contracts;

namespace Services.Serialization.DocumentOpening
{
    /// <summary>
    /// Opens a document archive: each top-level element of its document entry goes to the reader
    /// configured for the element and the file's version, then the segment contents are loaded and
    /// the tag-related collections reconciled.
    /// </summary>
    internal abstract class DocumentOpeningServiceBase : IDocumentOpeningServiceBase
    {
        private readonly IRatDocumentReaderFactory _ratDocumentReaderFactory;
        private readonly ITagRelatedCollectionConsistencyService _tagRelatedCollectionConsistencyService;

        protected DocumentOpeningServiceBase(
            IRatDocumentReaderFactory ratDocumentReaderFactory,
            ITagRelatedCollectionConsistencyService tagRelatedCollectionConsistencyService)
        {
            Ensure.That(ratDocumentReaderFactory, nameof(ratDocumentReaderFactory)).IsNotNull();
            Ensure.That(tagRelatedCollectionConsistencyService, nameof(tagRelatedCollectionConsistencyService)).IsNotNull();

            _ratDocumentReaderFactory = ratDocumentReaderFactory;
            _tagRelatedCollectionConsistencyService = tagRelatedCollectionConsistencyService;
        }

        /// <summary>
        /// None: the version is taken from the file's Version attribute.
        /// </summary>
        protected abstract Option<RatDocumentVersion> DocumentVersion { get; }

        protected abstract string DocumentEntryName { get; }

        public virtual IRatDocument Open(OpenFileSettings openFileSettings)
        {
            Ensure.That(openFileSettings, nameof(openFileSettings)).IsNotNull();

            // Every reader writes into this instance, so whatever the seed already holds is kept
            // unless a reader replaces it.
            IRatDocument document = openFileSettings.DocumentSeed;

            using (var zip = ZipFile.Read(openFileSettings.FilePathToOpen))
            {
                using (var entryStream = ZipPasswordFileHelper.OpenEntryFromZip(zip, DocumentEntryName))
                using (var xmlReader = new XmlTextReader(entryStream))
                {
                    ReadDocument(xmlReader, document, openFileSettings);
                }

                // Skipping segment content still runs reconciliation below, so callers that only
                // need metadata get consistent collections.
                if (openFileSettings.ShouldReadDocumentSegmentsContent)
                {
                    LoadDocumentSegmentsFromSeparateFiles(document, zip, openFileSettings);
                }
            }

            // This runs after every read step, including the early return for an empty root
            // element, so the tag-related collections are reconciled on every successful open.
            _tagRelatedCollectionConsistencyService.Reconcile(document);

            return document;
        }

        protected abstract void LoadDocumentSegmentsFromSeparateFiles(IRatDocument document, ZipFile zip, OpenFileSettings openFileSettings);

        private void ReadDocument(XmlTextReader xmlReader, IRatDocument document, OpenFileSettings openFileSettings)
        {
            xmlReader.MoveToContent();

            // The version is settled before the empty-element check, so an unknown Version
            // attribute throws even when the root element has no children.
            RatDocumentVersion version = DocumentVersion.HasValue
                ? DocumentVersion.Value
                : ParseVersion(xmlReader.GetAttribute("Version"));

            if (xmlReader.IsEmptyElement)
            {
                return;
            }

            // This moves from the root's start tag to its first child, and the loop below stops at
            // the root's end tag.
            xmlReader.Read();

            // Each reader consumes its whole element; elements without a reader, or not asked
            // for, are skipped.
            while (!xmlReader.EOF && xmlReader.NodeType != XmlNodeType.EndElement)
            {
                if (xmlReader.NodeType != XmlNodeType.Element)
                {
                    // Text, whitespace and comment nodes between elements are passed one node at a
                    // time.
                    xmlReader.Read();
                    continue;
                }

                IRatDocumentReader reader = openFileSettings.ShouldReadElement(xmlReader.LocalName)
                    ? _ratDocumentReaderFactory.TryGetReader(xmlReader.LocalName, version)
                    : null;

                if (reader == null)
                {
                    // Skip moves past the whole element and its children, so the loop resumes at
                    // the next sibling.
                    xmlReader.Skip();
                }
                else
                {
                    reader.Read(xmlReader, document);
                }
            }
        }

        /// <summary>
        /// Files written before the version attribute was added are Ra files; a version this
        /// program does not know is refused.
        /// </summary>
        private static RatDocumentVersion ParseVersion(string version)
        {
            if (version == null)
            {
                return RatDocumentVersion.Ra;
            }

            // TryParse also accepts numeric text, so "99" parses to the value 99, but IsDefined
            // rejects it and the file is refused.
            if (!Enum.TryParse(version, out RatDocumentVersion documentVersion) || !Enum.IsDefined(typeof(RatDocumentVersion), documentVersion))
            {
                throw new InvalidOperationException(Resources.UnsupportedGalveRiaDocumentFormatMessage);
            }

            return documentVersion;
        }
    }
}
