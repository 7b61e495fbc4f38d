/*
 * Position of a section: first, middle or last.
 */
namespace DocumentSegments.Models
{
    internal enum SectionOrder
    {
        First,

        Middle,

        Last
    }
}
