namespace Common.Properties
{
    /// <summary>
    /// Texts shared by the parts: the application's name and the grid header menu. Each menu
    /// entry has a format, filled with the column name, and a word that tells it apart when a
    /// clicked entry is matched back to its command.
    /// </summary>
    public static class Resources
    {
        public static string ApplicationName => "GalveRia Professional";

        public static string GridViewHeaderMenuSortAscending => "Sort Ascending by \"{0}\"";

        public static string GridViewHeaderMenuSortDescending => "Sort Descending by \"{0}\"";

        public static string GridViewHeaderMenuClearSorting => "Clear Sorting on \"{0}\"";

        public static string GridViewHeaderMenuGroupBy => "Group by \"{0}\"";

        public static string GridViewHeaderMenuUnGroup => "Ungroup \"{0}\"";

        public static string GridViewHeaderMenuChooseColumns => "Choose Columns";

        public static string GridViewHeaderMenuStringIsSortAscending => "Sort Ascending";

        public static string GridViewHeaderMenuStringIsSortDescending => "Sort Descending";

        public static string GridViewHeaderMenuStringIsClearSorting => "Clear Sorting";

        public static string GridViewHeaderMenuStringIsGroupBy => "Group by";

        public static string GridViewHeaderMenuStringIsUnGroup => "Ungroup";
    }
}
