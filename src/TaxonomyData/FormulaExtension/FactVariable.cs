/*
 * Variable with optional nils and matches flags, a fallback expression and a sequence-binding
 * flag; the bool? flags stay null until set.
 */
namespace TaxonomyData.FormulaExtension
{
    class FactVariable : Variable
    {
        public bool? Nils { get; set; }
        public bool? Matches { get; set; }
        public Expression FallbackValue { get; set; }
        public bool BindAsSequence { get; set; }
    }
}
