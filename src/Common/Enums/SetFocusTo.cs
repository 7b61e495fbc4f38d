/*
 * Targets of a focus request: panes, tabs, search boxes, and commands or dialogs to bring up.
 * Undefined is first, so it has value 0 and is the default.
 */
using Common.Constants;

namespace Common.Enums
{
    public enum SetFocusTo
    {
        Undefined,
        Report,
        AutoTag,
        Tag,
        CustomSecondaryTags,
        Mapping,
        DataAdaptors,
        CustomValidations,
        Validation,
        MessagesPane,
        DocumentSegmentsOutline,
        TaxonomyPrimaryTagsViewer,
        TaxonomySecondaryTagsViewer,
        DataTags,
        TaxonomyCalculationHierarchy,
        ValueEditor,
        ShowSpellCheckingDialog,
        TestDataAdaptors,
        TogglePeriodCategories,
        HelpBackstage,
        NewBackstage,
        ApplyBullet,
        FontSize,
        UnIndent,
        Indent,
        ToggleReverseSignage,
        SelectTableCell,
        SelectTableRow,
        SelectTableColumn,
        SelectTable,
        InsertRowAbove,
        DeleteRow,
        ReloadTaxonomy,
        RefreshValidations,
        SuggestTags,
        MoveToNextMisspelling,
        ClearSearch,
        OpenValueEditor,
        NewComment,
        ShowAllFieldCodes,
        ShowHyperlinkDialog,
        // Other versions' members, which 032's shell names.
        DocumentErrorsFooter,
        ButtonSave,
        SuggestedTagsPane,
        // Other versions' members, which 032's commands name.
        HypercubesTab,
        TagsTab,
        HypercubesSearchTerm,
        ValidationsSearchTerm,
        HypercubesSearch,
        HypercubesMapping,
        ReportsDataAdvance,
        ReportsDataRevert,
        ReloadTaxonomyWhenNotSelected,
        SpellCheck,
        Preview,
        DataTagging,
        AuthoringTree,
        ConceptsPaneSearchBox,
        XbrlFacts,
        TagSelection
    }
}
