namespace Data
{
    public enum PaneType : byte
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change the stored numbers.
        /// </summary>
        None = 0,
        Report = 1,
        Tags = 2,
        Validation = 3,
        CustomValidation = 4,
        PrimaryTagsTaxonomy = 5,
        SecondaryTagsTaxonomy = 6,
        ValueEditor = 7,
        CustomSecondaryTags = 8,
        DataTags = 9,
        Mapping = 10,
        MessagesPane = 11,
        DocumentSegmentsOutline = 12,
        AutoTag = 13,
        // Another version's pane, which 032's application menu view model names.
        DataViewPane = 14
    }
}
