/*
 * Two-valued tag direction, Narrower or Wider, with Narrower as the zero default.
 */
namespace TaxonomyData.Enums
{
    public enum ExtensionTagType
    {
        Narrower,
        Wider
    }
}
