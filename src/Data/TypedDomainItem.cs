/*
 * A typed-dimension member value that renders as a small XML fragment. It can hold nested child
 * items instead of a text value. Equality and hashing both compare only the rendered text. Id,
 * DisplayName, TimeStamp, the occurrence limits and the table cell references therefore do not
 * affect identity. The table cell references are kept in a private list that changes only through
 * the add and remove methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EnsureThat;
using Common;
using Common.Extensions;
using TaxonomyData;

namespace Data
{
	public class TypedDomainItem : ITypedDomainItem
	{
	    /// <summary>
	    /// Exposed only as a read-only view. Changes go through AddTableRowReference and
	    /// RemoveTableRowReference.
	    /// </summary>
	    private readonly List<TableCellCode> _tableCellCodes;

		public TypedDomainItem()
			: this(Guid.NewGuid())
		{ }


	    public string DisplayName{ get; set; } = string.Empty;

	    public List<ITypedDomainItem> Items { get; set; } = new List<ITypedDomainItem>();


	    public int MinOccurs { get; set; } = 1;

	    public int MaxOccurs { get; set; } = 1;

	    public TypedDomainItem(Guid id)
		{
			Id = id;
			_tableCellCodes = new List<TableCellCode>();
		}

        public TypedDomainItem(Guid id, IReadOnlyCollection<TableCellCode> tableCellCodes)
		{
			Id = id;
			// The codes are copied into a new list, so later changes to the caller's collection do
			// not affect this item.
			_tableCellCodes = new List<TableCellCode>(tableCellCodes);
		}

		public Guid Id { get; }
		public DateTime? TimeStamp { get; set; }

		public string TaxonomyId { get; set; }
		public string DimensionId { get; set; }
		public string ElementName { get; set; }
		public string ElementValue { get; set; }
		public XbrlCustomType TypeDefinition { get; set; }
		public IReadOnlyCollection<TableCellCode> TableCellCodes => _tableCellCodes;

		public void AddTableRowReference(TableCellCode code)
		{
			Ensure.That(code, nameof(code)).IsNotNull();

			_tableCellCodes.Add(code);
		}

		public void RemoveTableRowReference(string tableId)
		{
			Ensure.That(tableId, nameof(tableId)).IsNotNullOrWhiteSpace();

			// The matches are materialized first so the list is not modified while a query over it
			// is still being enumerated. Every code with that table id is removed.
			var toRemove = _tableCellCodes.Where(c => c.TableId == tableId).ToList();
			_tableCellCodes.RemoveRange(toRemove);
		}

		public bool Equals(ITypedDomainItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Two items are equal when their rendered XML matches exactly. For example, a value
			// "42" and a value " 42 " under the same element name are equal after trimming.
			return String.Equals(ToString(), other.ToString(), StringComparison.InvariantCulture);
		}
		
		public override string ToString()
		{
			// An item with no value and no children renders as empty. An empty child therefore
			// adds nothing to its parent's text.
			if (String.IsNullOrEmpty(ElementValue) && Items.Count == 0)
			{
				return string.Empty;
			}

			var builder = new StringBuilder();

			builder.Append('<').Append(ElementName).Append('>');
			
			// When children exist they are rendered recursively and ElementValue is ignored.
			if (Items.Count != 0)
			{
				foreach (var typedDomainItem in Items)
				{
					builder.Append(typedDomainItem);
				}
			}
			else
			{
				// ElementValue is non-empty here, because the empty-and-childless case returned
				// earlier. For example, ElementName "id" with value " 42 " gives "<id>42</id>".
				builder.Append(ElementValue.Trim());
			}

			builder.Append('<').Append('/').Append(ElementName).Append('>');

		    return builder.ToString();
		}

        public override bool Equals(object obj)
        {
            return Equals(obj as ITypedDomainItem);
        }

	    /// <summary>
	    /// Hashes the rendered XML text with the same comparison that Equals uses.
	    /// </summary>
	    public override int GetHashCode()
		{
			// The text is rendered on every call. Changing ElementName, ElementValue or Items
			// changes the hash, so an item must not be changed while it sits in a hashed
			// collection.
			return StringComparer.InvariantCulture.GetHashCode(ToString());
		}
	}
}
