/*
 * An async command taking a Guid argument, plus Attach, which hands it a collection of filing
 * indicator view models.
 */
using System;
using System.Collections.Generic;
using Common.Commands;

namespace FixedFormatTables.ViewModels.Commands
{
    internal interface ILoadFilingIndicatorsCommand : IAsyncCommand<Guid>
    {
        void Attach(ICollection<FilingIndicatorViewModel> filingIndicators);
    }
}
