/*
 * Abstract boolean filter base with or and and variants; each variant keeps an untyped Content
 * list that stays null until assigned.
 */
using System.Collections.Generic;

namespace TaxonomyData.FormulaExtension.Filters
{
    abstract class BooleanFilter : Filter
    {
        protected BooleanFilter() {}
    }
    class BooleanOrFilter : BooleanFilter
    {
        public List<object> Content { get; set; }
    }
    class BooleanAndFilter : BooleanFilter
    {
        public List<object> Content { get; set; }
    }
}
