/*
 * Accuracy kind of a numeric value, precision or decimals; NotSet is the zero default.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum AccuracyType
    {
        NotSet,
        Precision,
        Decimals
    }
}
