/*
 * Resource holding a strict flag and two expressions, one absolute and one proportional acceptance
 * radius.
 */
namespace TaxonomyData.FormulaExtension
{
    class ConsistencyAssertion : Resource
    {
        public bool Strict { get; set; }
        public Expression AbsoluteAcceptanceRadius { get; set; }
        public Expression ProportionalAcceptanceRadius { get; set; }
    }
}
