/*
 * Common base for the extension package's XML file writers. It covers document start and end, role
 * references, link role elements, locators and arcs, and copying the result into a zip archive at
 * a path. It is disposable, so callers dispose each writer after use.
 */
#region usings

using System;
using System.IO.Compression;
using TaxonomyData;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ITaxonomyExtensionFileWriterBase : IDisposable
	{
		/// <summary>Writes the start element.</summary>
		void WriteStart();

		void WriteEndDocument();

		void WriteRoleRefElement(string roleUri, string href);

		void WriteLinkRoleStartElement(string localName, string roleValue);

		void WriteLocatorElement(string fullName, string duplicatedNodeIndex, string id = default);

		void WriteArcElement(
			string arcRole,
			string fromNodeName,
			string toNodeName,
			string duplicatedNodeIndex,
			string duplicatedParentNodeIndex,
			int order,
			bool shouldWriteOrder,
			string weight = default,
			ContextElementType contextElementType = default);

		/// <summary>
		/// Takes shouldWriteOrder before order, the reverse of WriteArcElement, so positional
		/// arguments cannot be copied between the two calls.
		/// </summary>
		void WriteNode(
			string arcRole,
			string name,
			string parentName,
			string duplicatedNodeIndex,
			string duplicatedParentNodeIndex,
			bool shouldWriteOrder,
			int order,
			string weight = default,
			string id = default,
			ContextElementType contextElementType = default);

		void WriteToZipArchive(ZipArchive archive, string path);
	}
}
