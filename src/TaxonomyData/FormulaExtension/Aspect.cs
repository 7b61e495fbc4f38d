/*
 * Abstract base for aspects; subclasses decide IsCombinable, and Source holds a QName.
 */
namespace TaxonomyData.FormulaExtension
{
    abstract class Aspect
    {
        protected Aspect()
        {
        }
        public abstract bool IsCombinable { get; }
        public QName Source { get; set; }
    }
}
