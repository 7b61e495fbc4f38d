/*
 * Marks a period boundary as Start or End; NotSet is the zero default.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum BoundaryToken
    {
        NotSet,
        Start,
        End
    }
}
