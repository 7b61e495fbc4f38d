/*
 * Declares how callers drive a linkbase writer: open the document with WriteStart, emit role
 * references, extended-link elements, locators and arcs, then close everything with
 * WriteEndDocument.
 */
namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ITaxonomyExtensionPackageWriterBase
	{
		void WriteStart();
		void WriteEndDocument();
		void WriteRoleRefElement(string roleUri, string href);
		void WriteLinkRoleStartElement(string localName, string roleValue);
		void WriteLocatorElement(string fullName, string duplicatedNodeIndex, string id = null);
		void WriteArcElement(string arcRole, string fromNodeName, string toNodeName, string duplicatedNodeIndex, string duplicatedParentNodeIndex, int order, bool shouldWriteOrder,  string weight = null, TaxonomyData.ContextElementType contextElementType = TaxonomyData.ContextElementType.NotSet);

		/// <summary>
		/// Combines a locator for the node with an arc from its parent; the base implementation
		/// skips the arc when parentName is blank.
		/// </summary>
		void WriteNode(string arcRole,
			string name,
			string parentName,
			string duplicatedNodeIndex,
			string duplicatedParentNodeIndex,
			bool shouldWriteOrder,
			int order,
			string weight = null,
			string id = null,
			TaxonomyData.ContextElementType contextElementType = TaxonomyData.ContextElementType.NotSet);
	}
}
