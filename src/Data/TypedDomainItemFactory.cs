/*
 * Creates copies of typed domain items. The first overload keeps the source Id and the second
 * assigns a caller-given Id. Children are always copied through the single-argument overload, so
 * only the top item can receive a new Id and every nested copy keeps its original Id.
 */
using System;
using System.Linq;
using EnsureThat;
using Data.Interfaces;
using TaxonomyData;

namespace Data
{
	internal sealed class TypedDomainItemFactory : ITypedDomainItemFactory
	{
		public ITypedDomainItem Clone(ITypedDomainItem typedDomainItem)
		{
			Ensure.That(typedDomainItem, nameof(typedDomainItem)).IsNotNull();

			return Clone(typedDomainItem, typedDomainItem.Id);
		}

		public ITypedDomainItem Clone(ITypedDomainItem typedDomainItem, Guid newId)
		{
			Ensure.That(typedDomainItem, nameof(typedDomainItem)).IsNotNull();

			// The constructor copies the table cell codes into the new item's own list. The type
			// definition is cloned only when present, and child items are copied recursively.
			return new TypedDomainItem(newId, typedDomainItem.TableCellCodes)
			       {
				       DisplayName = typedDomainItem.DisplayName,
				       ElementName = typedDomainItem.ElementName,
				       ElementValue = typedDomainItem.ElementValue,
				       DimensionId = typedDomainItem.DimensionId,
				       TaxonomyId = typedDomainItem.TaxonomyId,
				       MinOccurs = typedDomainItem.MinOccurs,
				       MaxOccurs = typedDomainItem.MaxOccurs,
				       TypeDefinition = (XbrlCustomType)typedDomainItem.TypeDefinition?.Clone(),
				       Items = typedDomainItem.Items.Select(Clone).ToList(),
				       TimeStamp = typedDomainItem.TimeStamp
			       };
		}
	}
}
