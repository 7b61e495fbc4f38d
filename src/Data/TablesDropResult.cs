/*
 * Pairs a taxonomy node with a list of anchor ids that starts empty, not null.
 */
namespace Data
{
	using System.Collections.Generic;
	using TaxonomyData;

	public class TablesDropResult
	{
		public TablesDropResult()
		{
			this.AnchorIds = new List<string>();
		}

		public TaxonomyNodeBase TaxonomyNode { get; set; }

		public List<string> AnchorIds { get; set; }
	}
}
