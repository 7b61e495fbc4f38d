using System;
using System.Collections.Generic;

using Data.Enums;

namespace Data.Interfaces
{
    /// <summary>
    /// Represents interface to be used for the table data cells
    /// </summary>
    public interface ITableCellData : ICloneable
    {
        /// <summary>
        /// A unique ID
        /// </summary>
        long UniqueId { get; }

        /// <summary>
        /// The X position of the data cell
        /// </summary>
        int X { get; }

        /// <summary>
        /// The Y position of the data cell
        /// </summary>
        int Y { get; }

        /// <summary>
        /// The Z position of the data cell
        /// </summary>
        int Z { get; }

        /// <summary>
        /// The spanned X position of the data cell
        /// </summary>
        int SpannedX { get; }

        /// <summary>
        /// The spanned Y position of the data cell
        /// </summary>
        int SpannedY { get; }

        /// <summary>
        /// Rolled up X position of the data cell
        /// </summary>
        int RollupX { get; set; }

        /// <summary>
        /// RowSpan
        /// </summary>
        int RowSpan { get; set; }

        /// <summary>
        /// ColSpan
        /// </summary>
        int ColSpan { get; set; }

        /// <summary>
        /// Y constraints
        /// </summary>
        IReadOnlyCollection<TableAxisConstraint> YConstraints { get; }

        /// <summary>
        /// The borders
        /// </summary>
        CellBorders Borders { get; set; }

        /// <summary>
        /// The labels
        /// </summary>
        IList<string> Labels { get; }

        /// <summary>
        /// Gets the constraints of the cell
        /// </summary>
        IList<TableAxisConstraintBase> ConstraintsIncludingComplex { get; }

        /// <summary>
        /// Gets the simple (not complex) constraints of the cell
        /// </summary>
        IReadOnlyCollection<TableAxisConstraint> Constraints { get; }

        /// <summary>
        /// List of Cell codes
        /// </summary>
        ICollection<CellCode> CellCodes { get; }

        /// <summary>
        /// Displays CellCode combined in one string
        /// </summary>
        string CellCode { get; }

        /// <summary>
        /// true if it is a data point
        /// </summary>
        bool IsDataPoint { get; set; }

        /// <summary>
        /// true if it is a rollup
        /// </summary>
        bool IsRollup { get; }

        /// <summary>
        /// The data type of the cell
        /// </summary>
        DataType DataType { get; set; }

        /// <summary>
        /// The taxonomy type name of the cell
        /// </summary>
        string TypeName { get; set; }

        /// <summary>
        /// Taxonomy element name bound to this cell.
        /// </summary>
        string ElementName { get; set; }

        /// <summary>
        /// Gets if the cell is part of a typed dimension 
        /// </summary>
        bool IsTypedDimensionHeader { get; }

        /// <summary>
        /// Gets or sets the member xids from a typed dimension 
        /// </summary>
        IReadOnlyCollection<string> TypedDimensionIds { get; set; }
    }
}
