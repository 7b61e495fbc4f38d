/*
 * Names the elements a stored document can contain as string constants, so every caller shares one
 * spelling. OpenFileSettings compares names like these against its set of required elements. Every
 * value except one equals its member name through nameof. Renaming any of those members therefore
 * also changes the string that every comparison sees.
 */
namespace Services.Serialization.Contracts
{
    public static class RatDocumentElements
    {
        public const string AuthorSettings = nameof(AuthorSettings);
        public const string Bookmarks = nameof(Bookmarks);
        public const string ComparativePeriodsCount = nameof(ComparativePeriodsCount);
        public const string Connections = nameof(Connections);
        public const string CustomValidations = nameof(CustomValidations);
        /// <summary>
        /// OpenFileSettings uses this name to set ShouldReadDocumentSegmentsContent. It then
        /// removes the name from the required set when the file is not legacy.
        /// </summary>
        public const string DocumentData = nameof(DocumentData);
        public const string DocumentId = nameof(DocumentId);
        public const string DocumentSegments = nameof(DocumentSegments);
        public const string Entities = nameof(Entities);
        public const string Footnotes = nameof(Footnotes);
        public const string FormatCulture = nameof(FormatCulture);
        public const string Frequency = nameof(Frequency);
        public const string InlineTagAnchors = nameof(InlineTagAnchors);
        /// <summary>
        /// The value differs from the member name in capitalization, and the default string
        /// comparison is case-sensitive. Code must use this constant rather than
        /// nameof(IsDpmDocument) or a retyped literal.
        /// </summary>
        public const string IsDpmDocument = "IsDPMDocument";
        public const string IsRefreshLinksSuccessful = nameof(IsRefreshLinksSuccessful);
        public const string IsTrackChangesOn = nameof(IsTrackChangesOn);
        public const string MappingTables = nameof(MappingTables);
        public const string IsLocked = nameof(IsLocked);
        public const string Periods = nameof(Periods);
        public const string PeriodsMode = nameof(PeriodsMode);
        public const string ReferencedTaxonomies = nameof(ReferencedTaxonomies);
        public const string ReportDate = nameof(ReportDate);
        public const string ReportLanguage = nameof(ReportLanguage);
        public const string TableRulesExclusionList = nameof(TableRulesExclusionList);
        public const string TableSettings = nameof(TableSettings);
        public const string TaggingMode = nameof(TaggingMode);
        public const string Tags = nameof(Tags);
        public const string TemplateId = nameof(TemplateId);
        public const string TemplatePath = nameof(TemplatePath);
        public const string TemplateReferenceId = nameof(TemplateReferenceId);
        public const string TemplateReferencePath = nameof(TemplateReferencePath);
        public const string Title = nameof(Title);
        public const string Tuples = nameof(Tuples);
        public const string TypedDomainMembers = nameof(TypedDomainMembers);
        public const string Type = nameof(Type);
        public const string Units = nameof(Units);
    }
}
