/*
 * Kinds of automatic include; AutomaticInclude starts each entry as Tag.
 */
namespace TaxonomyParser.TaxonomyConfiguration.Enums
{
	public enum AutomaticIncludeType
	{
		Tag,
		Tuple
	}
}
