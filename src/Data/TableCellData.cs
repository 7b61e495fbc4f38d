/*
 * Describes one cell of a table layout: its X, Y and Z position, spans and rollup column, plus
 * labels, axis constraints, cell codes, borders and data type. X, Z, RollupX and the spans are
 * stored as shorts. Equality and hashing use only the X, Y and Z position. Clone copies the
 * content into a new cell with a new UniqueId.
 */
using Common.Extensions;
using Data.Enums;
using Data.Interfaces;
using Kent.Boogaart.HelperTrinity.Extensions;
using SuccincT.Functional;
using SuccincT.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    public class TableCellData : ITableCellData, ICloneable, IEquatable<TableCellData>
    {
        /// <summary>
        /// The setters cast int to short, so in an unchecked context 40000 is stored as -25536; Y
        /// is a full int.
        /// </summary>
        private short _x;
        private short _z;
        private short _rollupX;
        private short _rowSpan;
        private short _colSpan;
        public long UniqueId { get; private set; }
        public int X { get { return _x; } set{_x = (short) value;} }
        public int Y { get; set; }
        public int Z { get { return _z; } set { _z = (short)value; } }
        public bool IsRollup { get; set; }
        public int RollupX { get { return _rollupX; } set { _rollupX = (short)value; } }

        public int RowSpan { get { return _rowSpan; } set { _rowSpan = (short)value; } } 
        public int ColSpan { get { return _colSpan; } set { _colSpan = (short)value; } } 
        public IList<string> Labels { get; private set; }
        /// <summary>
        /// Filters out other constraint kinds, such as choice constraints, and builds a new
        /// collection on each access.
        /// </summary>
        public IReadOnlyCollection<TableAxisConstraint> Constraints => ConstraintsIncludingComplex.OfType<TableAxisConstraint>().ToReadOnly();
        public IReadOnlyCollection<TableAxisConstraint> YConstraints => Constraints.Where(constraint => constraint.Axis == Axis.Y).ToReadOnly();

        public IList<TableAxisConstraintBase> ConstraintsIncludingComplex { get; private set; } = new List<TableAxisConstraintBase>();
        public CellBorders Borders { get; set; }
        public bool IsDataPoint { get; set; }
        public DataType DataType { get; set; }
        public string TypeName { get; set; }
        public string ElementName { get; set; }
        public bool IsTypedDimensionHeader { get; set; }
        public IReadOnlyCollection<string> TypedDimensionIds { get; set; }
        public ICollection<CellCode> CellCodes { get; private set; }
        /// <summary>
        /// Last column the cell covers: X = 3 and ColSpan = 2 give 4; the default span of 1 gives X
        /// itself.
        /// </summary>
        public int SpannedX => X + ColSpan - 1;
        public int SpannedY => Y + RowSpan - 1;
        public string CellCode
        {
            get { return CellCodeStringHelper.GetCodesString(CellCodes, true); }
        }
        
        /// <summary>
        /// A new cell spans 1×1, has all four borders, is numeric and draws a fresh id.
        /// </summary>
        public TableCellData()
        {
            Labels = new List<string>();
            ColSpan = 1;
            RowSpan = 1;
            Borders = CellBorders.Left | CellBorders.Top | CellBorders.Right | CellBorders.Bottom;
            DataType = DataType.Numeric;
            TypedDimensionIds = new List<string>();
            CellCodes = new List<CellCode>();
            UniqueId = FixedFormatIdGenerator.GenerateTableCellDataId();
        }

        public override bool Equals(object obj)
        {
            var other = obj as TableCellData;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Two cells at the same X, Y and Z are equal whatever their content or UniqueId.
        /// </summary>
        public bool Equals(TableCellData other)
        {
            if (other == null)
            {
                return false;
            }
            return X == other.X && Y == other.Y && Z == other.Z;
        }

        public override int GetHashCode()
        {
            return (((29 * 397 + X) * 397) + Y) * 397 + Z;
        }

        /// <summary>
        /// The clone keeps X, Y and Z, so it compares equal to the original even though its
        /// UniqueId differs.
        /// </summary>
        public object Clone()
        {
            // Not cloning unique id, since we should get another one

            return new TableCellData
            {
                Borders = Borders,
                ColSpan = ColSpan,
                ConstraintsIncludingComplex = ConstraintsIncludingComplex.Clone().ToList(),
                DataType = DataType,
                IsDataPoint = IsDataPoint,
                IsRollup = IsRollup,
                ElementName = ElementName,
                TypeName = TypeName,
                IsTypedDimensionHeader = IsTypedDimensionHeader,
                Labels = new List<string>(Labels.Clone().ToList()),
                RowSpan = RowSpan,
                TypedDimensionIds = new List<string>(TypedDimensionIds.Clone().ToList()),
                X = X,
                Y = Y,
                Z = Z,
                CellCodes = new List<CellCode>(CellCodes.Clone().ToList()),
                UniqueId = FixedFormatIdGenerator.GenerateTableCellDataId(),
                RollupX = RollupX
            };
        }
    }
}
