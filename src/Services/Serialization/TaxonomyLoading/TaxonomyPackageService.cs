/*
 * Registers taxonomy files and pairs each outcome with a user-facing message. A path whose
 * extension is not the taxonomy-set extension is registered as one taxonomy file. A taxonomy set
 * is opened as a password-protected zip, and every entry with the taxonomy extension is registered
 * straight from the archive. Each result carries the register outcome, the file name without its
 * extension, and the resource text for that outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnsureThat;
using Ionic.Zip;
using JetBrains.Annotations;
using Common.Constants;
using Common.Extensions;
using Services.Serialization.Contracts.TaxonomyLoading;

namespace Services.Serialization.TaxonomyLoading
{
    /// <summary>
    /// Registers a single taxonomy file, or every taxonomy file inside a taxonomy set.
    /// </summary>
    [UsedImplicitly]
    internal sealed class TaxonomyPackageService : ITaxonomyPackageService
    {
        private readonly ITaxonomyZipRegisterService _taxonomyZipRegisterService;

        public TaxonomyPackageService(ITaxonomyZipRegisterService taxonomyZipRegisterService)
        {
            Ensure.That(taxonomyZipRegisterService, nameof(taxonomyZipRegisterService)).IsNotNull();

            _taxonomyZipRegisterService = taxonomyZipRegisterService;
        }

        public IReadOnlyCollection<LoadTaxonomyPackageResult> Load(string path)
        {
            // The extension test ignores case. Any path that does not end in the set extension,
            // including one with no extension, goes to the register service as a single file.
            if (!string.Equals(Path.GetExtension(path), FileExtensions.TaxonomySet, StringComparison.OrdinalIgnoreCase))
            {
                return new[] { CreateResult(_taxonomyZipRegisterService.Register(path), path) };
            }

            using (var taxonomySet = ZipFile.Read(path))
            {
                // The password is set before any entry is touched, so the extraction done inside
                // Register(ZipEntry) can decrypt the entries.
                taxonomySet.Password = Constants.TaxonomySetPassword;

                // Entries are extracted inside Register, so the whole query has to run before the
                // using block disposes the archive. Entries without the taxonomy extension are
                // skipped, and a set with none of them gives an empty collection.
                return taxonomySet.Entries
                    .Where(e => string.Equals(Path.GetExtension(e.FileName), FileExtensions.Taxonomy, StringComparison.OrdinalIgnoreCase))
                    .Select(e => CreateResult(_taxonomyZipRegisterService.Register(e), e.FileName))
                    .ToReadOnly();
            }
        }

        private static LoadTaxonomyPackageResult CreateResult(TaxonomyRegisterResult result, string path)
        {
            return new LoadTaxonomyPackageResult(result, Path.GetFileNameWithoutExtension(path), GetComment(result));
        }

        private static string GetComment(TaxonomyRegisterResult result)
        {
            switch (result)
            {
                case TaxonomyRegisterResult.Added:
                    return Properties.Resources.TaxonomyRegisterAdded;
                case TaxonomyRegisterResult.Updated:
                    return Properties.Resources.TaxonomyRegisterUpdated;
                case TaxonomyRegisterResult.Rejected:
                    return Properties.Resources.TaxonomyRegisterRejected;
                case TaxonomyRegisterResult.Exist:
                    return Properties.Resources.TaxonomyRegisterExist;
                // Any other outcome, Failed among them, is reported with the corrupted-set text,
                // even when a single file was loaded.
                default:
                    return Properties.Resources.TaxonomySetCorrupted;
            }
        }
    }
}
