/*
 * Serializable, byte-backed message categories. NotSet is 0 and carries no description, and every
 * other member has a LocalizableDescription key formed from EnumsMessageCategoryType and the
 * member name.
 */
using System;

using Common;

namespace Data
{
    /// <summary>
    /// Values count up from NotSet: LoadDocument is 1, RollForward is 17 and Editor is 22.
    /// </summary>
    [Serializable]
    public enum MessageCategoryType : byte
    {
        /// <summary>
        /// Explicit 0 makes NotSet the value of any field that is never assigned.
        /// </summary>
        NotSet = 0,

        /// <summary>
        /// Follow the same key pattern when adding a member, for example
        /// EnumsMessageCategoryTypeLoadDocument here.
        /// </summary>
        [LocalizableDescription("EnumsMessageCategoryTypeLoadDocument")]
        LoadDocument,

        [LocalizableDescription("EnumsMessageCategoryTypeSaveDocument")]
        SaveDocument,

        [LocalizableDescription("EnumsMessageCategoryTypeDataObjectMappingCheck")]
        DataObjectMappingCheck,

        [LocalizableDescription("EnumsMessageCategoryTypeDataAdaptorRefresh")]
        DataAdaptorRefresh,

        [LocalizableDescription("EnumsMessageCategoryTypeDataAdaptorRefreshSummary")]
        DataAdaptorRefreshSummary,

        [LocalizableDescription("EnumsMessageCategoryTypeAddSubtotals")]
        AddSubtotals,

        [LocalizableDescription("EnumsMessageCategoryTypeConnection")]
        Connection,

        [LocalizableDescription("EnumsMessageCategoryTypeImportVariableRowTemplate")]
        ImportVariableRowTemplate,

        [LocalizableDescription("EnumsMessageCategoryTypeSegmentUpdate")]
        SegmentUpdate,

        [LocalizableDescription("EnumsMessageCategoryTypeTypedDomainMemberUpdate")]
        TypedDomainMemberUpdate,

        [LocalizableDescription("EnumsMessageCategoryTypeCustomValidationRuleUpdate")]
        CustomValidationRuleUpdate,

        [LocalizableDescription("EnumsMessageCategoryTypeDataConnectionUpdate")]
        DataConnectionUpdate,

        [LocalizableDescription("EnumsMessageCategoryTypeMappingTableUpdate")]
        MappingTableUpdate,

        [LocalizableDescription("EnumsMessageCategoryTypeTaxonomyMigration")]
        TaxonomyMigration,

        [LocalizableDescription("EnumsMessageCategoryTypeDocumentAssembly")]
        DocumentAssembly,

        [LocalizableDescription("EnumsMessageCategoryTypeSectionDisabling")]
        SectionDisabling,

        [LocalizableDescription("EnumsMessageCategoryTypeRollForward")]
        RollForward,

        // Other versions' files use these (032's SqlVariableRowSourceResolver and refresh links
        // status).
        [LocalizableDescription("EnumsMessageCategoryTypeDataImport")]
        DataImport,

        /// <summary>
        /// Inserting or reordering members shifts the numbers of all the members after them, so a
        /// category already stored by number would read back as a different category.
        /// </summary>
        [LocalizableDescription("EnumsMessageCategoryTypeGenerationError")]
        GenerationError,

        /// <summary>
        /// ExportStatus is 20; new members belong at the end so the existing numbers stay fixed.
        /// </summary>
        [LocalizableDescription("EnumsMessageCategoryTypeExportStatus")]
        ExportStatus,

        // Another version's member, which 032's OpenNewDocumentWizardCommand names.
        [LocalizableDescription("EnumsMessageCategoryTypeOperations")]
        Operations,

        // Another version's member, which 032's UpdateImportTemplateService names.
        [LocalizableDescription("EnumsMessageCategoryTypeEditor")]
        Editor
    }
}
