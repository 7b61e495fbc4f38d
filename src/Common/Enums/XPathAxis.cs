using Common.Constants;

namespace Common.Enums
{
    /// <summary>
    /// The XPath axis related to some context node.
    /// </summary>
    public enum XPathAxis
    {
        /// <summary>
        /// The children of the context node.
        /// </summary>
        Child,
        /// <summary>
        /// The child element of the context node and the context node itself.
        /// </summary>
        ChildOrSelf,
        /// <summary>
        /// The descendants of the context node (i.e. children (recursively) but no attributes).
        /// </summary>
        Descendant,
        /// <summary>
        /// The context node and its descendants.
        /// </summary>
        DescendantOrSelf
    }
}
