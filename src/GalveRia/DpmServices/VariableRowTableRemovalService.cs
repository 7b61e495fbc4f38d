/*
 * Removes every variable row of one table from the current document. It clears the table's tag
 * anchors, XBRL tags and cells, then saves each store and drops typed domain item links to the
 * table. It then rebuilds the document's table cache and, when the taxonomy still has the table's
 * layout, resets the table to a cloned copy of that definition.
 */
using System.Linq;
using EnsureThat;
using Data;
using Data.Interfaces;
using Services.Contracts;
using Services.Contracts.CurrentDocument;

namespace GalveRia.DpmServices
{
	internal sealed class VariableRowTableRemovalService : IVariableRowTableRemovalService
	{
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
		private readonly ITypedDomainItemLinkingService _typedDomainItemLinkingService;

		public VariableRowTableRemovalService(ICurrentDocumentService currentDocumentService, IDocumentTaxonomyFinder documentTaxonomyFinder, ITypedDomainItemLinkingService typedDomainItemLinkingService)
		{
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
			Ensure.That(typedDomainItemLinkingService, "typedDomainItemLinkingService").IsNotNull();

			_currentDocumentService = currentDocumentService;
			_documentTaxonomyFinder = documentTaxonomyFinder;
			_typedDomainItemLinkingService = typedDomainItemLinkingService;
		}

		public void DeleteAllVariableRows(ITableEditor table)
		{
			string tableId = table.Reference.ReferenceId;
			var document = _currentDocumentService.CurrentDocument;

			// All three stores are cleared by the table's reference id, so other tables keep their
			// data.
			document.TagAnchors.ClearTable(tableId);
			document.XbrlTags.ClearTable(tableId);
			document.TableCells.Clear(tableId);

			// Changes are saved only after all three clears have run.
			document.TagAnchors.SaveChanges();
			document.XbrlTags.SaveChanges();
			document.TableCells.SaveChanges();

			RemoveReferencesFromTypedDomainItems(table);
			// The cache is rebuilt only after the stores and item links are updated, so it
			// reflects the emptied table.
			document.ConstructTableCache();
			// When no definition matches, the table keeps its current definition.
			var blankTableDefinition = TryGetBlankTableDefinition(table);
			if (blankTableDefinition != null)
			{
				table.Definition = blankTableDefinition;
			}
		}

		private void RemoveReferencesFromTypedDomainItems(ITableEditor table)
		{
			_typedDomainItemLinkingService.RemoveTableReferences(table.Reference.ReferenceId);
		}

		private TableLayoutDefinition TryGetBlankTableDefinition(ITableEditor table)
		{
			var taxonomy = GetTaxonomy();
			// Takes the first taxonomy definition with the table's DefinitionId and returns it
			// cloned, or null when none matches.
			return taxonomy.TableDefinitions
				.Where(definition => definition.DefinitionId == table.Reference.DefinitionId)
				.Select(definition => (TableLayoutDefinition)definition.Clone())
				.FirstOrDefault();
		}

		private ApplicationTaxonomy GetTaxonomy()
		{
			return _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);
		}
	}
}
