/*
 * Axes for walking concept relationships: child, descendant, parent, ancestor and sibling, each
 * with an or-self form, plus SiblingOrDescendant.
 */
namespace TaxonomyData.FormulaExtension
{
    public enum ConceptRelationAxis
    {
        ChildOrSelf,
        Child,
        DescendantOrSelf,
        Descendant,
        ParentOrSelf,
        Parent,
        AncestorOrSelf,
        Ancestor,
        Sibling,
        SiblingOrSelf,
        SiblingOrDescendant
    }
}
