/*
 * Filter describing a relationship walk from a variable or QName. Link role, link name, arc role
 * and arc name can each be given literally or as an Expression. It also holds an axis, an unsigned
 * generation count that cannot go negative, and a test expression.
 */
using System;

namespace TaxonomyData.FormulaExtension.Filters
{
    class ConceptRelationFilter : Filter
    {
        public QName Variable { get; set; }
        public QName QName { get; set; }
        public Expression QNameExpression { get; set; }
        public Uri LinkRole { get; set; }
        public Expression LinkRoleExpression { get; set; }
        public QName LinkName { get; set; }
        public Expression LinkBameExpression { get; set; }
        public Uri ArcRole { get; set; }
        public Expression ArcRoleExpression { get; set; }
        public QName ArcName { get; set; }
        public Expression ArcNameExpression { get; set; }
        public ConceptRelationAxis Axis { get; set; }
        public uint Generations { get; set; }
        public Expression Test { get; set; }
    }
}
