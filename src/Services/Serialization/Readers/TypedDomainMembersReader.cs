/*
 * Reads the typed domain element into the document's TypedDomainItems, one tree per top-level
 * TypedDomainItem child. Each item is built from its attributes and an optional TypeDeclaration
 * turned into a type definition by the custom type serializer. Optional table cell codes and an
 * optional TimeStamp are then added. Nested TypedDomainItem children are read recursively into the
 * item's Items, so any nesting depth maps onto the same tree.
 */
using Common;
using Data;
using EnsureThat;
using Services.Serialization.Contracts;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Services.Serialization.Readers
{
	internal sealed class TypedDomainMembersReader : RatDocumentReaderBase
	{
		private readonly IXbrlCustomTypeSerializer _xbrlCustomTypeSerializer;

		public TypedDomainMembersReader(IXbrlCustomTypeSerializer xbrlCustomTypeSerializer) {
			xbrlCustomTypeSerializer.IsNotNull(nameof(xbrlCustomTypeSerializer));

			_xbrlCustomTypeSerializer = xbrlCustomTypeSerializer;
		}

		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			foreach (XElement typedDomainElement in ReadElement(xmlReader).Elements("TypedDomainItem"))
			{
				document.TypedDomainItems.Add(GetTypedDomainItemForXElement(typedDomainElement));
			}
		}

		private ITypedDomainItem GetTypedDomainItemForXElement(XElement typedDomElement)
		{
			var uniqueIdAttr = typedDomElement.Attribute("uniqueId");
			var maxOccursAttr = typedDomElement.Attribute("maxOccurs");
			var minOccursAttr = typedDomElement.Attribute("minOccurs");

			var typeDeclarationElement = typedDomElement.Element("TypeDeclaration");
			// Without a TypeDeclaration element, TypeDefinition stays null.
			var customtype = typeDeclarationElement != null ? _xbrlCustomTypeSerializer.FromXElement(typeDeclarationElement) : null;
			// A missing uniqueId gives Guid.Empty and missing text attributes become empty
			// strings. Missing maxOccurs or minOccurs default to 1, so an item without either
			// attribute is treated as occurring exactly once.
			var returnValue = new TypedDomainItem(uniqueIdAttr != null ? new Guid(uniqueIdAttr.Value) : Guid.Empty)
			{
				DimensionId = GetAttributeValue(typedDomElement, "dimensionId") ?? String.Empty,
				TaxonomyId = GetAttributeValue(typedDomElement, "taxonomyId") ?? String.Empty,
				DisplayName = GetAttributeValue(typedDomElement, "displayName") ?? String.Empty,
				ElementName = GetAttributeValue(typedDomElement, "elementName") ?? String.Empty,
				ElementValue = GetAttributeValue(typedDomElement, "elementValue") ?? String.Empty,
				MaxOccurs = maxOccursAttr != null ? Int32.Parse(maxOccursAttr.Value) : 1,
				MinOccurs = minOccursAttr != null ? Int32.Parse(minOccursAttr.Value) : 1,
				TypeDefinition = customtype
			};

			ReadTypedDomainItemsCellCodes(typedDomElement, returnValue);
			ReadTimeStamp(typedDomElement, returnValue);

			// Only direct children named TypedDomainItem become sub-items, so TypeDeclaration and
			// TableCellCodes are never mistaken for items.
			foreach (XElement subElement in typedDomElement.Elements("TypedDomainItem"))
			{
				returnValue.Items.Add(GetTypedDomainItemForXElement(subElement));
			}

			return returnValue;
		}

		private void ReadTypedDomainItemsCellCodes(XContainer xmlElement, ITypedDomainItem typedDomainItem)
		{
			XElement typedDomainItemTableCellCodesElement = xmlElement.Element("TableCellCodes");
			if (typedDomainItemTableCellCodesElement == null)
			{
				// Without a TableCellCodes element, no table row references are added.
				return;
			}

			foreach (XElement tableRowReferenceElement in typedDomainItemTableCellCodesElement.Elements("TableCellCode"))
			{
				typedDomainItem.AddTableRowReference(ReadTypedDomainItemsCellCode(tableRowReferenceElement));
			}
		}

		private void ReadTimeStamp(XElement xmlElement, IVersionable versionable)
		{
			// A missing TimeStamp gives null. A present one is parsed with DateTime.Parse under
			// the current culture.
			versionable.TimeStamp = xmlElement.Attribute("TimeStamp") == null
				? (DateTime?) null
				: DateTime.Parse(xmlElement.Attribute("TimeStamp").Value);
		}

		private TableCellCode ReadTypedDomainItemsCellCode(XElement xmlElement)
		{
			// Both tableId and cellCode are required. Reading Value on a missing attribute throws
			// NullReferenceException.
			return new TableCellCode(xmlElement.Attribute("tableId").Value, xmlElement.Attribute("cellCode").Value);
		}
	}
}
