/*
 * Abstract Resource base for variable sets, holding an aspect model, an implicit-filtering flag
 * and two message lists.
 */
using System.Collections.Generic;

namespace TaxonomyData.FormulaExtension
{
    abstract class VariableSet : Resource
    {
        public VariableSet()
        {
            // Both message lists start empty, so callers can add to them without a null check.
            SatisfiedAssertionMessages = new List<Message>();
            UnsatisfiedAssertionMessage = new List<Message>();
        }
        public AspectModel AspectModel { get; set; }
        public bool ImplicitFiltering { get; set; }
        public List<Message> SatisfiedAssertionMessages { get; set; }
        public List<Message> UnsatisfiedAssertionMessage { get; set; }
    }
}
