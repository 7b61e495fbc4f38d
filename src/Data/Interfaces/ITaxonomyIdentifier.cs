/*
 * Cloneable taxonomy identifier: unique id, language code, schema reference and custom XBRL name.
 */
namespace Data.Interfaces
{
	public interface ITaxonomyIdentifier : System.ICloneable
	{
		string UniqueId { get; set; }
		string LanguageCode { get; set; }
		string SchemaReference { get; set; }
		string CustomXbrlName { get; set; }
	}
}
