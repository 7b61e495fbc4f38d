/*
 * Non-combinable period aspect holding a period type, a forever flag, and expressions for an
 * instant value and for a duration's start and end.
 */
namespace TaxonomyData.FormulaExtension.AspectTypes
{
    internal class PeriodAspect : Aspect
    {
        public override bool IsCombinable
        {
            get { return false; }
        }

        public PeriodAspectType Type { get; set; }

        public bool IsForever { get; set; }

        public Expression InstantValue { get; set; }

        public Expression DurationStart { get; set; }

        public Expression DurationEnd { get; set; }
    }
}
