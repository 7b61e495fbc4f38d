/*
 * Constant names that identify interaction dialogs and views. Each value is produced by nameof, so
 * it always equals its own field name, and renaming a field changes the string it holds. Compiler
 * warnings are suppressed around the list. The JetBrains UsedImplicitly attribute keeps code
 * analysis from flagging the class as unused.
 */
using JetBrains.Annotations;

namespace GalveRia;

[UsedImplicitly]
internal static class InteractionDialogNames
{
    #pragma warning disable
    /// <summary>
    /// For example, AddAxisView holds the string "AddAxisView". Any code that stores or compares
    /// these strings must follow a rename of the field.
    /// </summary>
    public const string ApplicationCrashPromptDialog = nameof(ApplicationCrashPromptDialog);
    public const string AddTagAnchorNameDialog = nameof(AddTagAnchorNameDialog);
    public const string DeleteTagsPromptDialog = nameof(DeleteTagsPromptDialog);
    public const string SelectSuppressionRuleDialog = nameof(SelectSuppressionRuleDialog);
    public const string EditTagFootnoteDialog = nameof(EditTagFootnoteDialog);
    public const string ValidateDocumentDialog = nameof(ValidateDocumentDialog);
    public const string TaxonomySelectorDialog = nameof(TaxonomySelectorDialog);
    public const string UpdateImportTemplateDialog = nameof(UpdateImportTemplateDialog);
    public const string CustomXbrlNamingDialog = nameof(CustomXbrlNamingDialog);
    public const string CreateExtensionTagDialog = nameof(CreateExtensionTagDialog);
    public const string EditExtensionTagDialog = nameof(EditExtensionTagDialog);
    public const string EditOrCreateExtensionSecondaryItemDialog = nameof(EditOrCreateExtensionSecondaryItemDialog);
    public const string ConfigureTableView = nameof(ConfigureTableView);
    public const string AddAxisView = nameof(AddAxisView);
    public const string AddOrRenameDefinitionNodeView = nameof(AddOrRenameDefinitionNodeView);
    public const string EnterExportedFileNameParamsDialog = nameof(EnterExportedFileNameParamsDialog);
    public const string CopyFromSegmentDialog = nameof(CopyFromSegmentDialog);
    public const string AutoGenerateSuppressionRuleDialog = nameof(AutoGenerateSuppressionRuleDialog);
    #pragma warning restore
}
