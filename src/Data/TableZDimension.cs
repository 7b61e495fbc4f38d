/*
 * Holds a named z-axis dimension of a table, with its technical name, taxonomy id, typed flag and
 * member list.
 */
using System.Collections.Generic;

namespace Data
{
	public class TableZDimension
	{
		public TableZDimension()
		{
			Members = new List<TableZDimensionMember>();
		}

		public string Name { get; set; }

		public List<TableZDimensionMember> Members { get; private set; }

		public string TechnicalName { get; set; }

		public string TaxonomyId { get; set; }

		public bool IsTypedDimension { get; set; }
	}
}
