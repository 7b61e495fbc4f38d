/*
 * Describes one item inside a tuple definition; MinOccurs and MaxOccurs default to 1, and Order to
 * 0.
 */
namespace TaxonomyData
{
    public class TupleItemDefinition
    {
        public TupleItemDefinition()
        {
            MinOccurs = 1;
            MaxOccurs = 1;
        }
        public string ItemName { get; set; }
        public int MinOccurs { get; set; }
        public int MaxOccurs { get; set; }
        public int Order { get; set; }
    }
}
