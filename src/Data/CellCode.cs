using System;

namespace Data
{
    /// <summary>
    /// The code of a table cell on one axis. Two codes are equal when axis, code and schema are, so
    /// the codes of a cell and of its table can be united without repeats.
    /// </summary>
    public sealed class CellCode : ICloneable, IEquatable<CellCode>
    {
        public CellCode(Axis axis, string code, CellCodeSchema codeSchema)
        {
            Axis = axis;
            Code = code;
            CodeSchema = codeSchema;
        }

        public Axis Axis { get; }

        public string Code { get; set; }

        public CellCodeSchema CodeSchema { get; }

        /// <summary>
        /// An RC code is shown with the letter of its axis, e.g. "010" on the Y axis as "r010"; a
        /// code that already starts with that letter, and any other schema, is shown as it is.
        /// </summary>
        public override string ToString()
        {
            if (CodeSchema != CellCodeSchema.RC || string.IsNullOrEmpty(Code))
            {
                return Code ?? string.Empty;
            }

            var prefix = Axis == Axis.Row ? "r" : Axis == Axis.Column ? "c" : "s";
            return Code.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? Code : prefix + Code;
        }

        public object Clone()
        {
            return new CellCode(Axis, Code, CodeSchema);
        }

        public bool Equals(CellCode other)
        {
            return !ReferenceEquals(other, null) && Axis == other.Axis && CodeSchema == other.CodeSchema && string.Equals(Code, other.Code);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CellCode);
        }

        public override int GetHashCode()
        {
            return ((int)Axis * 397) ^ (int)CodeSchema ^ (Code?.GetHashCode() ?? 0);
        }

        public static bool operator ==(CellCode left, CellCode right)
        {
            return ReferenceEquals(left, right) || (left?.Equals(right) ?? false);
        }

        public static bool operator !=(CellCode left, CellCode right)
        {
            return !(left == right);
        }
    }
}
