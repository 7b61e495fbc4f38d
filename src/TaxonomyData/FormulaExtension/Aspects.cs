/*
 * Groups Aspect objects under a source QName; the constructor starts AspectsCollection as an empty
 * list.
 */
using System.Collections.Generic;

namespace TaxonomyData.FormulaExtension
{
    class Aspects
    {
        public QName Source { get; set; }
        public List<Aspect> AspectsCollection { get; set; }

        public Aspects()
        {
            AspectsCollection = new List<Aspect>();
        }
    }
}
