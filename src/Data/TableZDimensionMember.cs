using System.Collections.Generic;
using Common.Extensions;
using Data.Properties;

namespace Data
{
	/// <summary>
	/// Equality compares the name, the cell code and the constraints as equivalent sets, while the
	/// hash is built from the name only.
	/// </summary>
	public class TableZDimensionMember : System.IEquatable<TableZDimensionMember>
	{
		public TableZDimensionMember()
		{
			Constraints = new List<TableAxisConstraint>();
		}

		public string Name { get; set; }

		public List<TableAxisConstraint> Constraints { get; set; }

		public CellCode CellCode { get; set; }

		public static TableZDimensionMember AddDimensionMember() => new TableZDimensionMember
		{
			Name = Resources.TableZDimensionMemberAddDimensionText
		};

		public override bool Equals(object obj)
		{
			return Equals(obj as TableZDimensionMember);
		}

		public bool Equals(TableZDimensionMember other)
		{
			return
				other != null &&
				string.Equals(Name, other.Name) &&
				CellCode == other.CellCode &&
				Constraints.AreEquivalent(other.Constraints);
		}

		public override string ToString()
		{
			return $"{Name}{CellCode}{string.Join(string.Empty, Constraints)}";
		}

		public override int GetHashCode()
		{
			// Members whose constraints match in a different order are equal, so the hash
			// uses only the name, which equal members always share.
			return Name?.GetHashCode() ?? 0;
		}
	}
}
