/*
 * Tree node grouping tables: each group holds its own tables and nested subgroups, with both lists
 * created empty in the constructor.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	[DebuggerDisplay("[TG] {FullName,nq}")]
	public sealed class TableGroup
	{
		public string Href { get; set; }
		public string Label { get; set; }
		public string DisplayName { get; set; }
		public string FullName { get; set; }

		/// <summary>
		/// RootHidden lists the items straight under the group in the debugger; the private setter
		/// makes callers add to the lists rather than replace them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public IList<Table> Tables { get; private set; }

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public IList<TableGroup> TableGroups { get; private set; }

		public TableGroup()
		{
			Tables = new List<Table>();
			TableGroups = new List<TableGroup>();
		}
	}
}
