/*
 * Fields common to segment and folder dialogs: id, parent container, name and suppression rule,
 * plus document editor state awareness.
 */
using System;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal interface IEditOrCreateNewSegmentItemDialogViewModel :
        IDocumentEditorStateAware
    {
        Guid Id { get; }
        
        IRaSegmentItemContainerViewModel Parent { get; }

        string Name { get; set; }
        
        SuppressionRuleViewModel SuppressionRule { get; set; }
    }
}
