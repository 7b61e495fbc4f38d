/*
 * Fixed name strings for the auto-tag pane's root, section, section code and row.
 */
namespace Services.Constants
{
    public static class AutoTagPaneConstants
    {
        public const string Root = "Root";
        public const string Section = "Section";
        public const string SectionCode = "SectionCode";
        public const string Row = "Row";
    }
}
