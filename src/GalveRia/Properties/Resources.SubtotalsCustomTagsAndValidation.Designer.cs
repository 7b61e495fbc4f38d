namespace GalveRia.Properties
{
    public partial class Resources
    {
        public static string CreateExtensionTagDialogViewCurrentCalculationHierarchyGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewCurrentCalculationHierarchyGroupBoxHeader", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewFutureCalculationHierarchyGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewFutureCalculationHierarchyGroupBoxHeader", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewModelValidatorTaxonomyNodeNotSelectedErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewModelValidatorTaxonomyNodeNotSelectedErrorMessage", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewNarrowerTagRadioButtonContent
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewNarrowerTagRadioButtonContent", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewOkButtonContent
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewOkButtonContent", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewOutdatedCalculationHierarchy
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewOutdatedCalculationHierarchy", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewPreviewChangesButtonToolTip
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewPreviewChangesButtonToolTip", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewSearchForExistingTagGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewSearchForExistingTagGroupBoxHeader", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewSiblingTagRadioButtonContent
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewSiblingTagRadioButtonContent", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewTagPropertiesGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewTagPropertiesGroupBoxHeader", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewTitle
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewTitle", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewWiderTagChildrenTextBlockText
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewWiderTagChildrenTextBlockText", resourceCulture);
            }
        }

        public static string CreateExtensionTagDialogViewWiderTagRadioButtonContent
        {
            get
            {
                return ResourceManager.GetString("CreateExtensionTagDialogViewWiderTagRadioButtonContent", resourceCulture);
            }
        }

        public static string CreateImportTemplateDialogTitle
        {
            get
            {
                return ResourceManager.GetString("CreateImportTemplateDialogTitle", resourceCulture);
            }
        }
        
        public static string CreateManualSubtotalSuccessfulMessage
        {
            get
            {
                return ResourceManager.GetString("CreateManualSubtotalSuccessfulMessage", resourceCulture);
            }
        }
        
        public static string CreateSubtotalCircularReferenceMessage
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalCircularReferenceMessage", resourceCulture);
            }
        }
        
        public static string CreateSubtotalCommandSelectionDoesnotContainTwoNumericDataObjectsMessage
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalCommandSelectionDoesnotContainTwoNumericDataObjectsMessage", resourceCulture);
            }
        }

        public static string CreateSubtotalCommandSelectionNotValidMessage
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalCommandSelectionNotValidMessage", resourceCulture);
            }
        }

        public static string CreateSubtotalsDialogCaption
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsDialogCaption", resourceCulture);
            }
        }
        
        public static string CreateSubtotalSuccessfulMessage
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalSuccessfulMessage", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewCancelButtonContent
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewColumnsText
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewColumnsText", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewFirstObjectTotalText
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewFirstObjectTotalText", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewIgnoreOtherSubtotalCheckboxContent
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewIgnoreOtherSubtotalCheckboxContent", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewLastObjectTotalText
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewLastObjectTotalText", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewObjectContainingSubtotalGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewObjectContainingSubtotalGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewOkButtonContent
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewOkButtonContent", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewOtherGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewOtherGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewRowsText
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewRowsText", resourceCulture);
            }
        }
        
        public static string CreateSubtotalsViewSubtotalGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalsViewSubtotalGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string CreateSubtotalUnableToCreateSubtotalMessage
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalUnableToCreateSubtotalMessage", resourceCulture);
            }
        }
        
        public static string CreateSubtotalUnSuccessfulMessage
        {
            get
            {
                return ResourceManager.GetString("CreateSubtotalUnSuccessfulMessage", resourceCulture);
            }
        }
        
        public static string CreateTemplatePromptDialogTitle
        {
            get
            {
                return ResourceManager.GetString("CreateTemplatePromptDialogTitle", resourceCulture);
            }
        }
        
        public static string CreateTemplatePromptViewCancelButton
        {
            get
            {
                return ResourceManager.GetString("CreateTemplatePromptViewCancelButton", resourceCulture);
            }
        }
        
        public static string CreateTemplatePromptViewCreateTemplateButton
        {
            get
            {
                return ResourceManager.GetString("CreateTemplatePromptViewCreateTemplateButton", resourceCulture);
            }
        }
        
        public static string CreateTemplatePromptViewMessage
        {
            get
            {
                return ResourceManager.GetString("CreateTemplatePromptViewMessage", resourceCulture);
            }
        }

        public static string CurrencyCheckViewModelEnabledMessageDefaultCurrency1
        {
            get
            {
                return ResourceManager.GetString("CurrencyCheckViewModelEnabledMessageDefaultCurrency1", resourceCulture);
            }
        }

        public static string CurrencyCheckViewModelEnabledMessageDefaultCurrency2
        {
            get
            {
                return ResourceManager.GetString("CurrencyCheckViewModelEnabledMessageDefaultCurrency2", resourceCulture);
            }
        }

        public static string CurrencyCheckViewModelEnabledMessageUsedInDataAdaptors1
        {
            get
            {
                return ResourceManager.GetString("CurrencyCheckViewModelEnabledMessageUsedInDataAdaptors1", resourceCulture);
            }
        }

        public static string CurrencyCheckViewModelEnabledMessageUsedInDataAdaptors2
        {
            get
            {
                return ResourceManager.GetString("CurrencyCheckViewModelEnabledMessageUsedInDataAdaptors2", resourceCulture);
            }
        }

        public static string CurrencyCheckViewModelEnabledMessageUsedInDocument1
        {
            get
            {
                return ResourceManager.GetString("CurrencyCheckViewModelEnabledMessageUsedInDocument1", resourceCulture);
            }
        }

        public static string CurrencyCheckViewModelEnabledMessageUsedInDocument2
        {
            get
            {
                return ResourceManager.GetString("CurrencyCheckViewModelEnabledMessageUsedInDocument2", resourceCulture);
            }
        }

        public static string CurrencyDialogCaption
        {
            get
            {
                return ResourceManager.GetString("CurrencyDialogCaption", resourceCulture);
            }
        }
        
        public static string CurrencyViewCancelButton
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewCancelButton", resourceCulture);
            }
        }
        
        public static string CurrencyViewCloseButton
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewCloseButton", resourceCulture);
            }
        }
        
        public static string CurrencyViewCurrenciesGridViewCurrencyColumn
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewCurrenciesGridViewCurrencyColumn", resourceCulture);
            }
        }
        
        public static string CurrencyViewCurrenciesGridViewISOColumn
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewCurrenciesGridViewISOColumn", resourceCulture);
            }
        }
        
        public static string CurrencyViewCurrenciesGridViewUseColumn
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewCurrenciesGridViewUseColumn", resourceCulture);
            }
        }
        
        public static string CurrencyViewCurrenciesGroupboxHeader
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewCurrenciesGroupboxHeader", resourceCulture);
            }
        }
        
        public static string CurrencyViewSaveButton
        {
            get
            {
                return ResourceManager.GetString("CurrencyViewSaveButton", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderCreateSubtotal
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderCreateSubtotal", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderCustomValidationAdd
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderCustomValidationAdd", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderCustomValidationAutoGenerate
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderCustomValidationAutoGenerate", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderCustomValidationHeader
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderCustomValidationHeader", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderDuplicateRowBelowHeader
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderDuplicateRowBelowHeader", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderEditColumnSuppression
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderEditColumnSuppression", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderEditRowSuppression
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderEditRowSuppression", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderExpandRowUsingCSTHeader
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderExpandRowUsingCSTHeader", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderRemoveColumnSuppression
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderRemoveColumnSuppression", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderRemoveRowSuppression
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderRemoveRowSuppression", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderSelectInTagsPanel
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderSelectInTagsPanel", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderSplitDocumentSegment
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderSplitDocumentSegment", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderSuppressColumn
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderSuppressColumn", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderSuppressContent
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderSuppressContent", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderSuppressRow
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderSuppressRow", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderTableLabel
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderTableLabel", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderTagsLabel
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderTagsLabel", resourceCulture);
            }
        }
        
        public static string CustomContextMenuBuilderTextLabel
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuBuilderTextLabel", resourceCulture);
            }
        }
        
        public static string CustomContextMenuContentBuilderBeginningInsertionPoint
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuContentBuilderBeginningInsertionPoint", resourceCulture);
            }
        }
        
        public static string CustomContextMenuContentBuilderEndInsertionPoint
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuContentBuilderEndInsertionPoint", resourceCulture);
            }
        }
        
        public static string CustomContextMenuContentBuilderSuggestTagsText
        {
            get
            {
                return ResourceManager.GetString("CustomContextMenuContentBuilderSuggestTagsText", resourceCulture);
            }
        }
        
        public static string CustomFindAndReplaceDialogHeader
        {
            get
            {
                return ResourceManager.GetString("CustomFindAndReplaceDialogHeader", resourceCulture);
            }
        }
        
        public static string CustomFindReplaceDialogReplaceAllText
        {
            get
            {
                return ResourceManager.GetString("CustomFindReplaceDialogReplaceAllText", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagAdd
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagAdd", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagCancel
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagCancel", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagDelete
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagDelete", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagDeleteMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagDeleteMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagDeleteMessageAreyouSure
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagDeleteMessageAreyouSure", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagEdit
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagEdit", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagExpandAll
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagExpandAll", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagFieldEmptyMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagFieldEmptyMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagInUseDeleteCaption
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagInUseDeleteCaption", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagItemHeader
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagItemHeader", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagNameLabel
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagNameLabel", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagProperties
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagProperties", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagSave
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagSave", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsDeletePromptMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsDeletePromptMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsDisplayNameValidationMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsDisplayNameValidationMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsInvalidTemplateMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsInvalidTemplateMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsNumberOfRowsProcessedMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsNumberOfRowsProcessedMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsOneRowProcessedMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsOneRowProcessedMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsSuccessfulImportMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsSuccessfulImportMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsTemplateCreatedMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsTemplateCreatedMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagStructureInvalidMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagStructureInvalidMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsUnSuccessfulImportMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsUnSuccessfulImportMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsViewContextMenuItemAdd
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsViewContextMenuItemAdd", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsViewContextMenuItemCopyLabel
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsViewContextMenuItemCopyLabel", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsViewContextMenuItemDelete
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsViewContextMenuItemDelete", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsViewContextMenuItemEdit
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsViewContextMenuItemEdit", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsViewCreateImportFromTemplateText
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsViewCreateImportFromTemplateText", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsViewCreateImportTemplateText
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsViewCreateImportTemplateText", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagsZeroRowsProcessedMessage
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagsZeroRowsProcessedMessage", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagTypedDimensions
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagTypedDimensions", resourceCulture);
            }
        }
        
        public static string CustomSecondaryTagValueHeader
        {
            get
            {
                return ResourceManager.GetString("CustomSecondaryTagValueHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationEditorViewModelExpressionInvalidForContentSuppressionMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationEditorViewModelExpressionInvalidForContentSuppressionMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationEditorViewModelExpressionInvalidMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationEditorViewModelExpressionInvalidMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationEditorViewModelUniqueNameMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationEditorViewModelUniqueNameMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionDialogTitle
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionDialogTitle", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewAvailableDataObjectsGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewAvailableDataObjectsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewEntityHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewEntityHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewNameHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewNameHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewPeriodHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewPeriodHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewPosHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewPosHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewSelectDataObjectsGroupBoxHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewSelectDataObjectsGroupBoxHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewTypeHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewTypeHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationItemSelectionViewUnitHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationItemSelectionViewUnitHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorCancelButtonContent
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorCancelButtonContent", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorCloseButtonContent
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorCloseButtonContent", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorDialogTitle
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorDialogTitle", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorRuleExpressionText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorRuleExpressionText", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorSaveButtonContent
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorSaveButtonContent", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorViewExpressionNameText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorViewExpressionNameText", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorViewRulesDetailsHeaderText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorViewRulesDetailsHeaderText", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleEditorViewRuleTypeText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleEditorViewRuleTypeText", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleViewModelCannotCreateOrEditRuleMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleViewModelCannotCreateOrEditRuleMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationRuleViewModelNumericDataObjectsSelectionMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationRuleViewModelNumericDataObjectsSelectionMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationSelectionViewAddAllText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationSelectionViewAddAllText", resourceCulture);
            }
        }
        
        public static string CustomValidationSelectionViewAddSelectedText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationSelectionViewAddSelectedText", resourceCulture);
            }
        }
        
        public static string CustomValidationSelectionViewCancelButton
        {
            get
            {
                return ResourceManager.GetString("CustomValidationSelectionViewCancelButton", resourceCulture);
            }
        }
        
        public static string CustomValidationSelectionViewOKButton
        {
            get
            {
                return ResourceManager.GetString("CustomValidationSelectionViewOKButton", resourceCulture);
            }
        }
        
        public static string CustomValidationSelectionViewRemoveAllText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationSelectionViewRemoveAllText", resourceCulture);
            }
        }
        
        public static string CustomValidationSelectionViewRemoveSelectedText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationSelectionViewRemoveSelectedText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewActiveColumnHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewActiveColumnHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationViewAddButtonText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewAddButtonText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewAddButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewAddButtonTooltip", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDeleteButtonText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDeleteButtonText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDeleteButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDeleteButtonTooltip", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDeleteRule
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDeleteRule", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDraggedText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDraggedText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDuplicateButtonText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDuplicateButtonText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDuplicateButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDuplicateButtonTooltip", resourceCulture);
            }
        }
        
        public static string CustomValidationViewDuplicateRule
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewDuplicateRule", resourceCulture);
            }
        }
        
        public static string CustomValidationViewEditButtonText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewEditButtonText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewEditButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewEditButtonTooltip", resourceCulture);
            }
        }
        
        public static string CustomValidationViewEditRule
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewEditRule", resourceCulture);
            }
        }
        
        public static string CustomValidationViewModelBreakLinkCaption
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewModelBreakLinkCaption", resourceCulture);
            }
        }
        
        public static string CustomValidationViewModelBreakLinkMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewModelBreakLinkMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationViewModelDeleteMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewModelDeleteMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationViewModelDeleteRuleCaption
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewModelDeleteRuleCaption", resourceCulture);
            }
        }
        
        public static string CustomValidationViewModelMultiDeleteMessage
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewModelMultiDeleteMessage", resourceCulture);
            }
        }
        
        public static string CustomValidationViewNameColumnHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewNameColumnHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationViewRuleColumnHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewRuleColumnHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationViewTypeColumnHeader
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewTypeColumnHeader", resourceCulture);
            }
        }
        
        public static string CustomValidationViewViewButtonText
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewViewButtonText", resourceCulture);
            }
        }
        
        public static string CustomValidationViewViewButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewViewButtonTooltip", resourceCulture);
            }
        }
        
        public static string CustomValidationViewViewRule
        {
            get
            {
                return ResourceManager.GetString("CustomValidationViewViewRule", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogTitle
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogTitle", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewAccountingVersionErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewAccountingVersionErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewCancelButtonContent
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewCancelButtonContent", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewFinalVersionErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewFinalVersionErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewIdentificationNumberErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewIdentificationNumberErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewOkButtonContent
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewOkButtonContent", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewReportingEntityErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewReportingEntityErrorMessage", resourceCulture);
            }
        }
        
        public static string CustomXbrlNamingDialogViewSubTypeErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CustomXbrlNamingDialogViewSubTypeErrorMessage", resourceCulture);
            }
        }
    }
}
