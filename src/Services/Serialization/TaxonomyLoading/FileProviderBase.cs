/*
 * Base for providers that list the files of one extension in one folder. Subclasses supply Folder
 * and FileExtension, and the constructor captures the locator's taxonomies folder path for them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnsureThat;
using JetBrains.Annotations;
using Common.Extensions;
using Services.Serialization.Contracts;

namespace Services.Serialization.TaxonomyLoading
{
    [UsedImplicitly]
    internal abstract class FileProviderBase
    {
        protected FileProviderBase([NotNull] IConfigurationFolderLocator configurationFolderLocator)
        {
            Ensure.That(configurationFolderLocator, nameof(configurationFolderLocator)).IsNotNull();
            this.TaxonomiesFolderPath = configurationFolderLocator.TaxonomiesFolderPath;
        }

        protected string TaxonomiesFolderPath { get; }

        public IReadOnlyCollection<string> GetPaths()
        {
            // A missing folder yields an empty list rather than an exception. Only files directly
            // in the folder are listed. Path.GetExtension includes the dot, so FileExtension must
            // too, and the case-insensitive match accepts ".TAXP" for ".taxp".
            return 
                Directory.Exists(this.Folder) 
                    ? Directory.GetFiles(this.Folder)
                               .Where(filename => string.Equals(Path.GetExtension(filename), this.FileExtension, System.StringComparison.OrdinalIgnoreCase))
                               .ToReadOnly()
                    : new List<string>();
        }

        protected abstract string FileExtension { get; }
        protected abstract string Folder { get; }
    }
}
