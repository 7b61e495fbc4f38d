/*
 * Variable selected by an expression, with a flag to bind as a sequence.
 */
namespace TaxonomyData.FormulaExtension
{
    class GeneralVariable : Variable
    {
        public Expression Select { get; set; }
        public bool BindAsSequence { get; set; }
    }
}
