/*
 * Tells whether the taxonomy extension view is adding a new item or editing an existing one.
 */
namespace GalveRia.TaxonomyExtension
{
    internal enum DisplayMode
    {
        Add,
        Edit
    }
}
