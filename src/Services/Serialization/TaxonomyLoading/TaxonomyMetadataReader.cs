/*
 * Deserializes the taxonomy metadata XML into a TaxonomyMetadata whose Path is set to the given
 * taxPath. The file is opened from an archive path, an archive stream or, in the subclass, a
 * folder. Both public TryRead overloads pass a function that opens a StreamContainer to one
 * private TryRead, which disposes the container and turns any exception into a logged None. The
 * subclass changes only how a path is opened, through the virtual GetStreamContainer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using EnsureThat;
using JetBrains.Annotations;
using Prism.Logging;
using Common;
using Common.Constants;
using Common.Extensions;
using Services.Serialization.Contracts.TaxonomyLoading;
using Services.Serialization.Contracts.TaxonomyLoading.Tax;
using SuccincT.Options;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// Reads TaxonomyMetadata.xml from a taxonomy archive; a file that can't be read gives None.
    /// </summary>
    [UsedImplicitly]
    internal class TaxonomyMetadataReader : ITaxonomyMetadataReader
    {
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Built once per reader and reused for every read.
        /// </summary>
        private readonly System.Xml.Serialization.XmlSerializer _serializer = new System.Xml.Serialization.XmlSerializer(typeof(TaxonomyMetadata), string.Empty);
        /// <summary>
        /// Protected so the folder subclass can open files through the same reader.
        /// </summary>
        protected readonly ITaxonomyFileReader TaxonomyFileReader;

        public TaxonomyMetadataReader(ITaxonomyFileReader taxonomyFileReader, ILoggerFacade logger)
        {
            Ensure.That(taxonomyFileReader, nameof(taxonomyFileReader)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            this.TaxonomyFileReader = taxonomyFileReader;
            _logger = logger;
        }

        public Option<TaxonomyMetadata> TryRead(string taxPath)
        {
            // Opening happens inside the lambda, so a missing or unreadable file is caught and
            // logged the same way as bad XML.
            return TryRead(() => GetStreamContainer(taxPath), taxPath);
        }

        public Option<TaxonomyMetadata> TryRead(Stream taxStream, string taxPath)
        {
            // Always reads from an archive, even in the folder subclass, since GetStreamContainer
            // is not used here. Here taxPath is only stored on the result and logged.
            return TryRead(() => this.TaxonomyFileReader.ReadFromArchive(taxStream, TaxonomyMetadataFileConstants.TaxonomyMetadataFileName), taxPath);
        }

        /// <summary>
        /// Reads from an archive by default; the folder reader overrides this.
        /// </summary>
        protected virtual StreamContainer GetStreamContainer(string path)
        {
            return this.TaxonomyFileReader.ReadFromArchive(path, TaxonomyMetadataFileConstants.TaxonomyMetadataFileName);
        }

        private Option<TaxonomyMetadata> TryRead(Func<StreamContainer> openContainer, string taxPath)
        {
            try
            {
                using (var container = openContainer())
                {
                    // A null or wrong result throws here or on the next line and ends up in the
                    // catch below.
                    var metadata = (TaxonomyMetadata)_serializer.Deserialize(container.Stream);
                    metadata.Path = taxPath;
                    return metadata.Some();
                }
            }
            catch (Exception ex)
            {
                // The cause is only logged, at info level; callers see just None.
                _logger.Info($"Failed to read taxonomy metadata: {taxPath}. {ex}");
                return Option<TaxonomyMetadata>.None();
            }
        }
    }

    /// <summary>
    /// For the taxonomy parser: the path is a folder holding TaxonomyMetadata.xml.
    /// </summary>
    [UsedImplicitly]
    internal sealed class TaxonomyMetadataReaderFromFolder : TaxonomyMetadataReader
    {
        public TaxonomyMetadataReaderFromFolder(ITaxonomyFileReader taxonomyFileReader, ILoggerFacade logger)
            : base(taxonomyFileReader, logger)
        {
        }

        protected override StreamContainer GetStreamContainer(string path)
        {
            return this.TaxonomyFileReader.ReadFromFolder(path, TaxonomyMetadataFileConstants.TaxonomyMetadataFileName);
        }
    }
}
