/*
 * Plain model of one table: identifier, names, table code, filing indicator and path; TableGroup
 * holds these.
 */
namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class Table
	{
		public System.Guid Id { get; set; }
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string TableCode { get; set; }
		public string FilingIndicator { get; set; }
		public string Path { get; set; }
	}
}
