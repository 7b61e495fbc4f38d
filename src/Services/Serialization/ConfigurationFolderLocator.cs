/*
 * Supplies configuration folder paths under the application base directory and lists taxonomy
 * folders: either the single module folder, when one is set, or every subdirectory of the
 * taxonomies folder.
 */
using System.Collections.Generic;
using System.IO;
using Services.Serialization.Contracts;
using SuccincT.Functional;
using SuccincT.Options;
using Common.Extensions;

namespace Services.Serialization
{
    internal sealed class ConfigurationFolderLocator : IConfigurationFolderLocator
    {
        public string ConfigurationFolderPath { get; } = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Configuration");
        public string TaxonomiesFolderPath { get; set; } = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Configuration");
        public Option<string> ModuleFolderPath { get; set; } = Option<string>.None();

        /// <summary>
        /// The directory listing is an ordinary argument rather than a lambda, so it runs even when
        /// a module folder is set.
        /// </summary>
        public IReadOnlyCollection<string> GetTaxonomyPaths() =>
            ModuleFolderPath.MatchResult((string m) => new[] { m },
                Directory.EnumerateDirectories(TaxonomiesFolderPath).ToReadOnly());

    }
}
