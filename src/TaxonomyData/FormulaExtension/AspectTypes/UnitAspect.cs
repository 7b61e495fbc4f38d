/*
 * Combinable unit aspect holding an Augment flag and two lists of operations, one for multiply-by
 * steps and one for divide-by steps.
 */
using System.Collections.Generic;

namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class UnitAspect : Aspect
    {
        /// <summary>
        /// Both lists start empty, so callers can add operations without a null check; the public
        /// setters can still replace them.
        /// </summary>
        public UnitAspect()
        {
            MultiplyByCollection = new List<UnitAspectOperation>();
            DivideByCollection = new List<UnitAspectOperation>();
        }

        public override bool IsCombinable
        {
            get { return true; }
        }

        public bool Augment { get; set; }

        public List<UnitAspectOperation> MultiplyByCollection { get; set; }

        public List<UnitAspectOperation> DivideByCollection { get; set; }
    }
}
