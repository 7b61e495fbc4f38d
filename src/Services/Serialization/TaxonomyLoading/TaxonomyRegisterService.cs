/*
 * Registers one taxonomy, from a file path or from a zip entry. It reads the taxonomy's metadata,
 * looks among the latest-version files for an installed taxonomy with the same Id, and compares
 * versions to decide whether the bytes are copied into the library. Both public overloads lead
 * into one private Register, which takes the parsed metadata, the file name to write and a
 * delegate that yields the bytes. For a path, the file is read in full only when a write goes
 * ahead.
 */
using System;
using System.IO;
using System.Linq;
using EnsureThat;
using Ionic.Zip;
using JetBrains.Annotations;
using Prism.Logging;
using Common.Extensions;
using Services.Serialization.Contracts.TaxonomyLoading;
using Services.Serialization.Contracts.TaxonomyLoading.Tax;
using SuccincT.Options;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// Copies a taxonomy file into the user's taxonomy library when no taxonomy with its Id is
    /// there yet (Added) or when it is newer than the one in use (Updated); an older one is
    /// Rejected, the same version Exist, and a file whose metadata can't be read Failed.
    /// </summary>
    [UsedImplicitly]
    internal sealed class TaxonomyRegisterService : ITaxonomyZipRegisterService
    {
        private readonly ITaxonomyMetadataReader _taxonomyMetadataReader;
        private readonly ILatestVersionTaxFileProvider _latestVersionTaxFileProvider;
        private readonly ILoggerFacade _logger;

        public TaxonomyRegisterService(
            ITaxonomyMetadataReader taxonomyMetadataReader,
            ILatestVersionTaxFileProvider latestVersionTaxFileProvider,
            ILoggerFacade logger)
        {
            Ensure.That(taxonomyMetadataReader, nameof(taxonomyMetadataReader)).IsNotNull();
            Ensure.That(latestVersionTaxFileProvider, nameof(latestVersionTaxFileProvider)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _taxonomyMetadataReader = taxonomyMetadataReader;
            _latestVersionTaxFileProvider = latestVersionTaxFileProvider;
            _logger = logger;
        }

        public TaxonomyRegisterResult Register(string path)
        {
            // File.ReadAllBytes is deferred in a lambda, so the Failed, Rejected and Exist
            // outcomes never read the whole file a second time.
            return Register(_taxonomyMetadataReader.TryRead(path), Path.GetFileName(path), () => File.ReadAllBytes(path));
        }

        public TaxonomyRegisterResult Register(ZipEntry entry)
        {
            byte[] content;

            // The entry is extracted once into memory. The same bytes then feed both the metadata
            // reader, through a fresh MemoryStream, and the later write, so the entry is never
            // extracted twice.
            using (var entryContent = new MemoryStream())
            {
                entry.Extract(entryContent);
                content = entryContent.ToArray();
            }

            // Path.GetFileName drops any folders inside the archive, so an entry named
            // "folder/name" is written as "name" in the library root.
            return Register(_taxonomyMetadataReader.TryRead(new MemoryStream(content), entry.FileName), Path.GetFileName(entry.FileName), () => content);
        }

        private TaxonomyRegisterResult Register(Option<TaxonomyMetadata> metadata, string fileName, Func<byte[]> readContent)
        {
            if (!metadata.HasValue)
            {
                return TaxonomyRegisterResult.Failed;
            }

            var newMetadata = metadata.Value;
            // Every latest-version file is parsed on each call, and files whose metadata can't be
            // read are skipped. When several files share the Id, the first in the provider's order
            // is used.
            var existingMetadata = _latestVersionTaxFileProvider.GetPaths()
                .Select(_taxonomyMetadataReader.TryRead)
                .Where(m => m.HasValue && m.Value.Id == newMetadata.Id)
                .Select(m => m.Value)
                .FirstOrDefault();

            if (existingMetadata != null)
            {
                // For example, a new taxonomy version of 2 against an installed 3 gives a negative
                // comparison and Rejected. Equal taxonomy and parsing versions give 0 and Exist. A
                // greater value falls through to the write.
                var comparison = Compare(newMetadata, existingMetadata);

                if (comparison < 0)
                {
                    return TaxonomyRegisterResult.Rejected;
                }

                if (comparison == 0)
                {
                    return TaxonomyRegisterResult.Exist;
                }
            }

            try
            {
                // The library folder is created when it is missing, and a file of the same name is
                // overwritten. Any exception here, including one thrown by readContent, is logged
                // and reported as Failed.
                Directory.CreateDirectory(Constants.TaxonomyLibraryPath);
                File.WriteAllBytes(Path.Combine(Constants.TaxonomyLibraryPath, fileName), readContent());
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed to register taxonomy {fileName}: {ex}");
                return TaxonomyRegisterResult.Failed;
            }

            // A null existingMetadata means no taxonomy with this Id was found, so the copy is
            // Added. Otherwise the comparison was positive, so it is Updated.
            return existingMetadata == null ? TaxonomyRegisterResult.Added : TaxonomyRegisterResult.Updated;
        }

        /// <summary>
        /// The taxonomy version decides first, then the parsing version, as the latest-version
        /// provider orders them.
        /// </summary>
        private static int Compare(TaxonomyMetadata metadata, TaxonomyMetadata otherMetadata)
        {
            var versionComparison = metadata.TaxonomyVersion.CompareTo(otherMetadata.TaxonomyVersion);

            return versionComparison != 0 ? versionComparison : metadata.ParsingVersion.CompareTo(otherMetadata.ParsingVersion);
        }
    }
}
