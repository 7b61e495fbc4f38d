/*
 * Holds a dimension constraint string together with its allowed explicit members; the list starts
 * empty, so callers can add to it at once.
 */
using System.Collections.Generic;
using TaxonomyData;

namespace Data
{
    public  class TableExplicitDimensionInfo
    {
        public string Constraint { get; set; }

        public List<EnumMember> ExplicitPossibleValues { get; set; }

        public TableExplicitDimensionInfo()
        {
            ExplicitPossibleValues = new List<EnumMember>();
        }
    }
}
