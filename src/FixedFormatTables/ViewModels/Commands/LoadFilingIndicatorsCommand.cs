/*
 * Fills a collection owned by the caller with one view model per filing indicator of a document.
 * Attach must be called first to hand over that collection. Executing with a document id then
 * queries the service and adds the results to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Commands;
using Common.Extensions;
using Common.ServiceInfrastructure;
using EnsureThat;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;

namespace FixedFormatTables.ViewModels.Commands
{
    internal sealed class LoadFilingIndicatorsCommand : AsyncRelayCommand<Guid>, ILoadFilingIndicatorsCommand
    {
        private readonly IFilingIndicatorsService _filingIndicatorsService;
        private ICollection<FilingIndicatorViewModel> _filingIndicators;

        public LoadFilingIndicatorsCommand(IFilingIndicatorsService filingIndicatorsService)
        {
            Ensure.That(filingIndicatorsService, nameof(filingIndicatorsService)).IsNotNull();
            _filingIndicatorsService = filingIndicatorsService;
            InitializeDelegates(DoLoadFilingIndicators);
        }

        public void Attach(ICollection<FilingIndicatorViewModel> filingIndicators)
        {
            Ensure.That(filingIndicators, nameof(filingIndicators)).IsNotNull();
            _filingIndicators = filingIndicators;
        }

        /// <summary>
        /// Without a prior Attach this throws InvalidOperationException. Items already in the
        /// collection are not removed, so executing twice for the same document adds each indicator
        /// twice.
        /// </summary>
        private void DoLoadFilingIndicators(Guid documentId)
        {
            Ensure.That(_filingIndicators, "")
                  .IsNotNull(t => t.Custom(p => new InvalidOperationException("You need to attach FilingIndicators first")));
            var xbrlFilingIndciators = _filingIndicatorsService.Execute(new GetAllFilingIndicatorsQuery(documentId));
            _filingIndicators.AddRange(xbrlFilingIndciators.Select(CreateFilingIndicatorViewModel));
        }

        /// <summary>
        /// The indicator's XbrlValue becomes the row name, and a reported indicator gives a row
        /// that is not editable.
        /// </summary>
        private static FilingIndicatorViewModel CreateFilingIndicatorViewModel(IFilingIndicator filingIndicator)
        {
            return new FilingIndicatorViewModel(filingIndicator.Id, filingIndicator.XbrlValue, filingIndicator.FilingState, filingIndicator.IsReported);
        }
    }
}
