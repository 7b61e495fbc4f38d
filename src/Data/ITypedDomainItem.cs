/*
 * A typed domain member that nests child items of its own type, carries min and max occurrence
 * counts as ints, and caches the table cell codes that reference it.
 */
namespace Data
{
    using Common;
    using System;
    using System.Collections.Generic;
    using TaxonomyData;

    public interface ITypedDomainItem : IVersionable, IEquatable<ITypedDomainItem>
    {
        string DimensionId { get; set; }

        string DisplayName { get; set; }

        string ElementName { get; set; }

        string ElementValue { get; set; }

        List<ITypedDomainItem> Items { get; set; }

        int MaxOccurs { get; set; }

        int MinOccurs { get; set; }

        string TaxonomyId { get; set; }

        XbrlCustomType TypeDefinition { get; set; }

        //Cache to avoid LINQ queries
        IReadOnlyCollection<TableCellCode> TableCellCodes { get; }

        /// <summary>
        /// Codes are added one at a time but removed by table id rather than by code.
        /// </summary>
        void AddTableRowReference(TableCellCode code);

        void RemoveTableRowReference(string tableId);
    }
}
