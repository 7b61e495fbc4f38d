/*
 * Carries an extension package's base file name and a map from namespace prefix to schema
 * location, which the linkbase writers read when they are constructed.
 */
using System.Collections.Generic;

namespace Services.Export.TaxonomyExtensionPackage
{
	internal sealed class ExtensionPackageReferencesContainer
	{
		public ExtensionPackageReferencesContainer(string extensionPackageFileNameBase, IDictionary<string, string> usedSchemaLocationsByPrefix)
		{
			ExtensionPackageFileNameBase = extensionPackageFileNameBase;
			UsedSchemaLocationsByPrefix = usedSchemaLocationsByPrefix;
		}

		public string ExtensionPackageFileNameBase { get; }
		public IDictionary<string, string> UsedSchemaLocationsByPrefix { get; }
	}
}
