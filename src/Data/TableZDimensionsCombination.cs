/*
 * Groups the constraints and cell codes of one chosen set of z-dimension members under a display
 * name and table code.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;

namespace Data
{
	public class TableZDimensionsCombination
	{
		public List<TableAxisConstraint> Constraints { get; set; }

		public string CombinationName { get; set; }

		public string TableCode { get; set; }

		public List<CellCode> CellCodes { get; set; }
		
		public TableZDimensionsCombination()
		{
			Constraints = new List<TableAxisConstraint>(); 
			CellCodes = new List<CellCode>();
		}

		/// <summary>
		/// Flattens each member's Constraints.Clone() result in member order. Cell codes keep the
		/// same order, one per member.
		/// </summary>
		public TableZDimensionsCombination(IReadOnlyCollection<TableZDimensionMember> selectedDimensionMembers, string tableCode)
		{
			CombinationName = CellCodeStringHelper.GetConsolidatedZCodeDisplayString(selectedDimensionMembers.Select(m => m.Name));
			Constraints = selectedDimensionMembers.SelectMany(m => m.Constraints.Clone()).ToList();
			CellCodes = selectedDimensionMembers.Select(m => m.CellCode).ToList();
			TableCode = tableCode;
		}

	}
}
