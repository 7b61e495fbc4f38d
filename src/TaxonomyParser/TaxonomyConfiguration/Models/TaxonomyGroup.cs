/*
 * Model of a group of taxonomies and its settings; Precisions and TaxonomyItems start as empty
 * lists, so they can be enumerated unless a caller assigns null.
 */
using System.Collections.Generic;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class TaxonomyGroup
	{
		public string Name { get; set; }
		public string ShortName { get; set; }
		public bool IsDpm { get; set; }
		public System.Guid UniqueId { get; set; }
		public bool IsDefault { get; set; }
		public string EntriesCompatible { get; set; }
		public IReadOnlyCollection<Precision> Precisions { get; set; } = new List<Precision>();
		public IReadOnlyList<TaxonomyItem> TaxonomyItems { get; set; } = new List<TaxonomyItem>();
	}
}
