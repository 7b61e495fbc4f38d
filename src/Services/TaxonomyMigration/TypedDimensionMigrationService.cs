/*
 * Brings a document's typed domain items in line with a target taxonomy. Each document item is
 * paired with the taxonomy item that has the same dimension id, type name and base type. Items
 * with no match are removed from the document. Each matched item is replaced by a clone of the
 * taxonomy definition that keeps the document item's id, display name, element name and element
 * value. A null taxonomy gives an empty set of taxonomy items, so every typed domain item in the
 * document is removed.
 */
using Data;
using Data.Interfaces;
using EnsureThat;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.Extensions;
using Services.Contracts.Taxonomy;
using TaxonomyData;

namespace Services.TaxonomyMigration
{
	internal sealed class TypedDimensionMigrationService : ITypedDimensionMigrationService
	{
		private readonly ITaxonomyService _taxonomyService;
		private readonly ITypedDomainItemFactory _typedDomainItemFactory;

		public TypedDimensionMigrationService(ITaxonomyService taxonomyService, ITypedDomainItemFactory typedDomainItemFactory)
		{
			Ensure.That(taxonomyService).IsNotNull();
			Ensure.That(typedDomainItemFactory).IsNotNull();

			_taxonomyService = taxonomyService;
			_typedDomainItemFactory = typedDomainItemFactory;
		}

		public void MigrateTypedDimensions(IRatDocument document, ApplicationTaxonomy taxonomy)
		{
			// The pairs are built once and passed to both steps below. The steps filter this pair
			// collection, not the document's item collection that they modify.
			IReadOnlyCollection<(ITypedDomainItem, ITypedDomainItem)> documentItemsWithTaxonomyItems = TryFindExistingTypedDomainItemsInTaxonomy(document, taxonomy);

			RemoveTypedDomainItemsMissingInTaxonomy(document, documentItemsWithTaxonomyItems);

			UpdateTypedDomainItemsPresentingInTaxonomy(document, documentItemsWithTaxonomyItems);
		}

		private IReadOnlyCollection<(ITypedDomainItem, ITypedDomainItem)> TryFindExistingTypedDomainItemsInTaxonomy(IRatDocument document, ApplicationTaxonomy taxonomy)
		{
			IReadOnlyCollection<ITypedDomainItem> taxonomyTypedDomainItems = taxonomy == null ? CollectionEx.Empty<ITypedDomainItem>() : GetTypedDomainItems(taxonomy);

			return document.TypedDomainItems.Items.Select(dtdi => (dtdi, GetCorrespondingTaxonomyItem(taxonomyTypedDomainItems, dtdi))).ToReadOnly();
		}

		private IReadOnlyCollection<ITypedDomainItem> GetTypedDomainItems(ApplicationTaxonomy taxonomy)
		{
			// One definition is fetched from the taxonomy service for each typed dimension of the
			// taxonomy.
			return taxonomy.TypedDimensions.Select(td => _taxonomyService.GetTypedDomainDefinition(taxonomy.UniqueId, td)).ToReadOnly();
		}

		private static ITypedDomainItem GetCorrespondingTaxonomyItem(IEnumerable<ITypedDomainItem> taxonomyTypedDomainItems, ITypedDomainItem documentTypedDomainItem)
		{
			// All three keys must match. This returns null when nothing matches, and throws if two
			// taxonomy items share the same dimension id, type name and base type.
			return taxonomyTypedDomainItems
				.SingleOrDefault(ttdi => ttdi.DimensionId == documentTypedDomainItem.DimensionId && ttdi.TypeDefinition.TypeName == documentTypedDomainItem.TypeDefinition.TypeName && ttdi.TypeDefinition.BaseType == documentTypedDomainItem.TypeDefinition.BaseType);
		}

		private static void RemoveTypedDomainItemsMissingInTaxonomy(
			IRatDocument document,
			IEnumerable<(ITypedDomainItem, ITypedDomainItem)> documentItemsWithTaxonomyItems)
		{
			document.TypedDomainItems.RemoveRange(GetTypedDomainItemsMissingInTaxonomy(documentItemsWithTaxonomyItems));
		}

		private static IEnumerable<ITypedDomainItem> GetTypedDomainItemsMissingInTaxonomy(
			IEnumerable<(ITypedDomainItem DocumentItem, ITypedDomainItem TaxonomyItem)> documentItemsWithTaxonomyItems)
		{
			// A null taxonomy item means the document item has no match in the target taxonomy.
			return documentItemsWithTaxonomyItems.Where(p => p.TaxonomyItem == null).Select(p => p.DocumentItem);
		}

		private void UpdateTypedDomainItemsPresentingInTaxonomy(
			IRatDocument document,
			IEnumerable<(ITypedDomainItem, ITypedDomainItem)> documentItemsWithTaxonomyItems)
		{
			// Each matched item is replaced by removing the old object and adding a freshly built
			// one that carries the same id.
			foreach ((ITypedDomainItem docItem, ITypedDomainItem taxItem) in GetTypedDomainItemsPresentingInTaxonomy(documentItemsWithTaxonomyItems))
			{
				document.TypedDomainItems.Remove(docItem);
				document.TypedDomainItems.Add(CreateTypedDomainItem(docItem, taxItem));
			}
		}

		private static IEnumerable<(ITypedDomainItem, ITypedDomainItem)> GetTypedDomainItemsPresentingInTaxonomy(
			IEnumerable<(ITypedDomainItem DocumentItem, ITypedDomainItem TaxonomyItem)> documentItemsWithTaxonomyItems)
		{
			return documentItemsWithTaxonomyItems.Where(p => p.TaxonomyItem != null);
		}

		private ITypedDomainItem CreateTypedDomainItem(ITypedDomainItem docItem, ITypedDomainItem taxItem)
		{
			// The type definition and all other data come from the taxonomy item. Only the id and
			// the three properties below are carried over from the document item.
			ITypedDomainItem typedDomainItem = _typedDomainItemFactory.Clone(taxItem, docItem.Id);
			typedDomainItem.DisplayName = docItem.DisplayName;
			typedDomainItem.ElementName = docItem.ElementName;
			typedDomainItem.ElementValue = docItem.ElementValue;

			return typedDomainItem;
		}
	}
}
