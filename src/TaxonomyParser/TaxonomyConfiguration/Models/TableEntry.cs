/*
 * Pairs text content with a unique id; the debugger shows the content unquoted, then the id.
 */
using System;
using System.Diagnostics;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	[DebuggerDisplay("{Content,nq} {UniqueId}")]
	public sealed class TableEntry
	{
		public System.Guid UniqueId { get; set; }
		public string Content { get; set; }
	}
}
