/*
 * Copies the repository's disabled rule list string onto the current document whenever the table
 * rules exclusion list is reported as updated.
 */
using System;
using Common.Events;
using Common.Extensions;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Validation.FormulaLinkbase.Repositories;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class TableRulesExclusionListUpdatedEventMonitor : IHandles<TableRulesExclusionListUpdatedEvent>
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IValidationRulesRepository _validationRulesRepository;


        public TableRulesExclusionListUpdatedEventMonitor(ICurrentDocumentService currentDocumentService,
                                                          IValidationRulesRepository validationRulesRepository)
        {
            _currentDocumentService = currentDocumentService;
            _validationRulesRepository = validationRulesRepository;
        }

        /// <summary>
        /// Only the event's presence is checked; its contents are not read. When the repository
        /// holds no list string, the document's exclusion list is left as it was.
        /// </summary>
        public void Handle(TableRulesExclusionListUpdatedEvent _)
        {
            if (_ == null) throw new ArgumentNullException(nameof(_));

            _validationRulesRepository.DisabledRuleListString.MatchExec(ls => { _currentDocumentService.CurrentDocument.TableRulesExclusionList = ls; });
        }
    }
}
