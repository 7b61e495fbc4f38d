namespace Data
{
    using Common;
    using Data.Enums;
    using Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using TaxonomyData;

    /// <summary>
    /// The root document model: settings, XBRL entities, periods, units, tags, anchors, bookmarks
    /// and connections.
    /// </summary>
    public interface IRatDocument : IIdentity, ISupportTemplating, IDocumentSegmentsContainer, ITablesContainer, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to NotSet when unassigned, as DocumentType is zero-based.
        /// </summary>
        DocumentType Type { get; set; }

        string FilePath { get; set; }

        string Title { get; set; }

        /// <summary>
        /// Both template flags are derived, so they follow ISupportTemplating values.
        /// </summary>
        bool IsLinkedToTemplate { get; }

        bool IsBasedOnTemplate { get; }

        string FormatCulture { get; set; }

        /// <summary>
        /// Derived from FormatCulture; changing the culture string changes it.
        /// </summary>
        CultureInfo FormatCultureInfo { get; }

        /// <summary>
        /// Nullable: a document may have no report date, periods mode or frequency.
        /// </summary>
        DateTime? ReportDate { get; set; }

        PeriodsMode? PeriodsMode { get; set; }

        Frequency? Frequency { get; set; }

        string TableRulesExclusionList { get; set; }

        /// <summary>
        /// Used to decide which FixedFormat parsing behaviour applies to the document.
        /// </summary>
        int FixedFormatTaxonomyParsingVersion { get; set; }

        bool IsDPMDocument { get; set; }

        /// <summary>
        /// MakeDirty sets this flag on request.
        /// </summary>
        bool IsDirty { get; set; }

        bool IsRefreshLinksSuccessful { get; set; }

        IAuthorSettings AuthorSettings { get; set; }

        ITableSettings TableSettings { get; set; }

        bool IsTrackChangesOn { get; set; }

        bool RequiresAllInlineTagsUpdateOnLoad { get; set; }

        TaggingMode TaggingMode { get; set; }

        /// <summary>
        /// Null means the count is not set, which differs from zero.
        /// </summary>
        int? ComparativePeriodsCount { get; set; }

        XbrlUnit DefaultCurrency { get; }

        /// <summary>
        /// True between SuspendTagAnchorEvents and ResumeTagAnchorEvents.
        /// </summary>
        bool TagAnchorEventsDisabled { get; }

        IRepository<MappingTable> MappingTables { get; }

        ICollection<NamespaceReference> XmlNamespaces { get; }

        IReadOnlyCollection<ITypedDomainItem> TypedDomainMembers { get; }

        ObservableCollection<XbrlEntity> Entities { get; }

        ObservableCollection<XbrlPeriod> Periods { get; }

        IRepository<DataAdaptors.Common.Contracts.IGenericDataConnection> Connections { get; }

        ObservableCollection<XbrlUnit> Units { get; }

        IXbrlFootnotesRepository XbrlFootnotes { get; }

        ITaxonomyReferencesRepository TaxonomyReferences { get; }
        
        ICustomValidationRulesRepository CustomValidationRules { get; }

        ObservableCollection<TagContext> Contexts { get; }

        ITypedDomainItemsRepository TypedDomainItems { get; }

        /// <summary>
        /// Three bookmark stores exist: content, anchor and suppression; each is synchronized
        /// together per segment.
        /// </summary>
        IContentBookmarkRepository ContentBookmarks { get; }

        IAnchorBookmarkRepository AnchorBookmarks { get; }

        ISuppressionBookmarksRepository SuppressionBookmarks { get; }

        ITagAnchorsRepository TagAnchors { get; }

        IXbrlTagsRepository XbrlTags { get; }

        IXbrlTuplesRepository XbrlTuples { get; }

        /// <summary>
        /// Filing indicators are split into positive and negative sets of ids.
        /// </summary>
        ICollection<Guid> PositiveFilingIndicators { get; }

        ICollection<Guid> NegativeFilingIndicators { get; }

        bool IsLocked { get; set; }

        bool IsSaved { get; }

        /// <summary>
        /// Indicates document's ribbon has been activated
        /// </summary>
        bool IsLoadedToEditor { get; set; }

        /// <summary>
        /// Indicate whether the document has required Legacy Extension Namespaces.
        /// </summary>
        bool IsLegacyExtensionsDocument { get; set; }

        void RemoveAllNonReportableItems();

        /// <summary>
        /// Returns messages about the model; isDelete signals a deletion is in progress.
        /// </summary>
        IReadOnlyCollection<string> EnsureValidDataModel(bool isDelete);

        /// <summary>
        /// Overload that also takes a Telerik header document into account.
        /// </summary>
        IReadOnlyCollection<string> EnsureValidDataModel(bool isDelete,
            Telerik.Windows.Documents.Model.RadDocument headerDocument);

        IReadOnlyCollection<string> GetReferences(IAnchorPresenter tagInterface);

        IReadOnlyCollection<ITagAnchor> GetAnchorsByTag(IXbrlTag toTag);

        /// <summary>
        /// Returns the data object of the anchor with that id.
        /// </summary>
        IGenericDataObject GetTagAnchorData(string anchorId);

        IReadOnlyCollection<string> GetFootnoteIds(IEnumerable<string> tagIds);

        bool IsTagAnchorWithNullData(string anchorId);

        void MakeDirty();

        void AddNamespacesRequiredForXbrlBasedFormat();

        void AddNamespaceForExtensionIfNeeded();

        /// <summary>
        /// Derived from the document's periods, giving the start of the current closing period.
        /// </summary>
        DateTime GetCurrentPeriodClosingStartDate();

        /// <summary>
        /// Calls should be paired with ResumeTagAnchorEvents so events are not left off.
        /// </summary>
        void SuspendTagAnchorEvents();

        void ResumeTagAnchorEvents();

        /// <summary>
        /// Check if current document <see cref="segmentContent"/> is loaded in the content editor
        /// to avoid press "Close" for each document opened in the background when force closing the app. We
        /// should not call <see cref="EnsureValidDataModel(bool)"/> due to
        /// require <see cref="currentSegmentId"/> must not be <see langword="null"/>.
        /// </summary>
        bool IsDocumentLoadedInUi(DevExpress.XtraRichEdit.API.Native.Document segmentContent,
            Guid segmentId);

        /// <summary>
        /// Special case processing to prevent saving custom extensions that use a legacy
        /// namespace (non-15/28) that were produced by versions of the product prior to
        /// and including v22.0.012. This scenario may be encountered if the user used a
        /// v22.0.010 or v22.0.011 beta build to produce the legacy document, implemented
        /// a fix to the bug, and then loaded and altered legacy document in a later build.
        /// </summary>
        /// <returns>True if the document references extension schema not from 15 to 28.</returns>
        /// <remarks>
        /// The product uses a Document Type value of Template or Report. However, only
        /// Report type documents and only for FixedFormat taxonomy versions 2021 to 2023+
        /// should be affected by this issue.
        /// There never was a Document Type value of XBRL. The code in this function uses
        /// ContentsAreFromXbrlInstance to determine if we were looking an at old XBRL
        /// document type.
        /// </remarks>
        bool HasLegacyExtensionNamespaceIssue();

        /// <summary>
        /// Clear tag anchors restorable data to avoid memory usage.
        /// </summary>
        void ClearTagAnchorRelatedRestorableData();

        /// <summary>
        /// Update all <see cref="IContentBookmarkRepository"/>, 
        /// <see cref="ISuppressionBookmarksRepository"/>, <see cref="IAnchorBookmarkRepository"/>
        /// and set <see cref="Common.ViewModelInfrastructure.IViewModel.IsDirty"/> if needed.
        /// </summary>
        void SynchronizeBookmarksWithSegmentContent(DevExpress.XtraRichEdit.API.Native.Document segmentContent, Guid segmentId);
    }
}
