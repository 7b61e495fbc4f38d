/*
 * Contract for updating a document from its template. UpdateDocumentFromTemplate does this in one
 * call and returns action items. The other members split the work into steps: prepare a status
 * item, run the Detect methods for segments, secondary tags, data connections, mapping tables and
 * validation rules, then apply each resulting action item.
 */
using System.Collections.Generic;
using Data;


namespace RefreshLinks.Contracts.Services
{
    public interface IRefreshLinksService
    {
        IReadOnlyCollection<RefreshLinksActionItem> UpdateDocumentFromTemplate(IRatDocument template, IRatDocument document);

        IReadOnlyCollection<RefreshLinksStatusItem> GetTemplateRefreshLinksStatusItems();

        void PrepareStatusItemToChangesDetecting(RefreshLinksStatusItem statusItem);

        RefreshLinksActionItem DetectDocumentSegmentsChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document);

        RefreshLinksActionItem DetectCustomSecondaryTagsChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document);

        RefreshLinksActionItem DetectDataConnectionsChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document);

        RefreshLinksActionItem DetectMappingTablesChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document);

        RefreshLinksActionItem DetectCustomValidationRulesChanges(RefreshLinksStatusItem statusItem, IRatDocument template, IRatDocument document);

        /// <summary>
        /// Accepts the same RefreshLinksActionItem type that each Detect method returns, together
        /// with a template and document pair.
        /// </summary>
        void ApplyActionItemChanges(RefreshLinksActionItem actionItem, IRatDocument template, IRatDocument document);
    }
}
