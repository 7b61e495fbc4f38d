using System.ComponentModel;

using Common;

namespace Data
{
    /// <summary>
    /// Enum that represents resolutions for document links when refreshing happens
    /// </summary>
    public enum RefreshLinksAction : byte
    {
        /// <summary>
        /// These members carry fixed Description text, while the members from BreakLink on use
        /// localized resource keys.
        /// </summary>
        [Description("Document Segments")]
        UpdateDocumentSegments,

        [Description("Custom Secondary Tags")]
        UpdateCustomSecondaryTags,

        [Description("Data Connections")]
        UpdateDataConnections,

        [Description("Mappings")]
        UpdateMappings,

        [Description("Custom Validation Rules")]
        UpdateCustomValidationRules,

        [LocalizableDescription("EnumsRefreshLinksActionBreakLine")]
        BreakLink,

        [LocalizableDescription("EnumsRefreshLinksActionUpdateDataSourceValue")]
        UpdateValue,

        [LocalizableDescription("EnumsRefreshLinksActionUpdateDataConnetcionConfigurationItem")]
        UpdateDataConnectionConfigItem,

        /// <summary>
        /// This member has no description attribute.
        /// </summary>
        ConnectionBroken,

        [LocalizableDescription("EnumsRefreshLinksActionUpdateVariableRowTemplate")]
        UpdateVariableRowTemplate,
        // Other versions' files (032's refresh links document update and status) name these members.
        Import,
        OpenDocument,
        TableImport
    }
}
