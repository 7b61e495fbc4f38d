/*
 * Defines a cloneable reference to a table. It holds reference, taxonomy, definition and
 * connection ids, naming data, dimensional flags, cell codes and axis constraints. Through this
 * interface, cell codes and constraints are read as read-only sequences and are added with
 * AddCellCode and AddConstraint, while the AllConstraints setter replaces them as a whole.
 */
namespace Data.Interfaces
{
    using System.Collections.Generic;


    public interface ITableReference : System.ICloneable
    {
        string ReferenceId { get; set; }

        string TaxonomyId { get; set; }
        string DefinitionId { get; set; }

        string ConnectionId { get; set; }
        string Name { get; set; }
        string ShortName { get; set; }
        string TableCode { get; set; }

        string SheetCode { get; }

        bool IsMultiDimensional { get; set; }
        bool IsTypedDimensionDriven { get; set; }
        bool IsTypedSheet { get; set; }

        IReadOnlyList<CellCode> CellCodes { get; }
        IEnumerable<TableAxisConstraint> Constraints { get; }
        IEnumerable<TableAxisConstraintBase> AllConstraints { get; set; }

        /// <summary>
        /// Returns the concrete TableReference type, not ITableReference.
        /// </summary>
        TableReference WithCellCodes(IEnumerable<CellCode> cellCodes);
        void AddCellCode(CellCode code);
        void AddConstraint(TableAxisConstraintBase constraint);

        bool IsUsingTypedDomainMember(ITypedDomainItem member, Axis axis);
        /// <summary>
        /// Takes the member's previous display name as a separate argument from the member itself.
        /// </summary>
        void UpdateTypedDomainMember(ITypedDomainItem member, string oldDisplayName);
    }
}
