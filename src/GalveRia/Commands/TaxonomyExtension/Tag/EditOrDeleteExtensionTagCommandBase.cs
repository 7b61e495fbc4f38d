/*
 * Restricts the tag commands to extension nodes and finds the document tags bound to a node. A tag
 * counts as associated when its element name matches the node's name and its extension section id
 * equals the id of the node's section node. As a result, identically named elements in other
 * sections are excluded.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using GalveRia.Interfaces;
using Services.Contracts.CurrentDocument;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.Tag
{
	internal abstract class EditOrDeleteExtensionTagCommandBase : ChangeExtensionTagCommandBase
	{
		protected EditOrDeleteExtensionTagCommandBase(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService)
			: base(taxonomyViewModel, currentDocumentService)
		{
		}

		protected override bool CanChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			// Extends the base checks so that only extension nodes qualify.
			return base.CanChangeExtensionTag(taxonomyNode) && taxonomyNode.IsExtension;
		}

		protected IReadOnlyCollection<IXbrlTag> GetAssociatedTags(TaxonomyNode taxonomyNode)
		{
			return GetAssociatedTags(CurrentDocumentService.CurrentDocument, taxonomyNode.Name, taxonomyNode.GetSectionNode().Id);
		}

		/// <summary>
		/// OfType drops facts that are not IXbrlTag, and the result is materialized so callers can
		/// update tags while they hold it.
		/// </summary>
		private static IReadOnlyCollection<IXbrlTag> GetAssociatedTags(IRatDocument document, string elementName, string sectionNodeId)
		{
			return document.XbrlTags.GetFactsByElementName(elementName).OfType<IXbrlTag>()
				.Where(t => t.ExtensionSectionNodeId == sectionNodeId)
				.ToReadOnly();
		}
	}
}
