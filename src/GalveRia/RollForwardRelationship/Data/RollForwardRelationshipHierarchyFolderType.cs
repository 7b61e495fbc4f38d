/*
 * Kinds of folder in a roll-forward relationship hierarchy; Section is fixed at 0, and the others
 * follow it from 1 to 5.
 */
namespace GalveRia.RollForwardRelationship.Data
{
    internal enum RollForwardRelationshipHierarchyFolderType
    {
        Section = 0,
        ContinuousSection,
        Page,
        Paragraph,
        Grouping,
        Variation
    }
}
