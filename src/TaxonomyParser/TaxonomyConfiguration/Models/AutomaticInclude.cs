/*
 * Settable model for one automatic include entry; every property starts unset (null or Guid.Empty)
 * except Type, which starts as Tag.
 */
using TaxonomyParser.TaxonomyConfiguration.Enums;

namespace TaxonomyParser.TaxonomyConfiguration.Models
{
	public sealed class AutomaticInclude
	{
		public AutomaticIncludeType Type { get; set; } = AutomaticIncludeType.Tag;
		public string ElementName { get; set; } = null;
		public System.Guid UniqueID { get; set; } = System.Guid.Empty;
		public System.Guid? TupleRef { get; set; } = null;
		public int? TupleOrder { get; set; } = null;
		public string ConditionType { get; set; } = null;
		/// <summary>
		/// Nullable booleans keep "not specified" apart from an explicit false.
		/// </summary>
		public bool? RawValue { get; set; } = null;
		public string Value { get; set; }
		public string TableCodes { get; set; } = null;
		public bool? IsApplicationName { get; set; } = null;
		public bool? IsApplicationVersion { get; set; } = null;
	}
}
