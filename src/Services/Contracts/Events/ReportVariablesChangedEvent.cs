/*
 * Domain event holding report variables. A null sequence throws, and the input passes once through
 * ToReadOnly when the event is built, so handlers read the resulting collection.
 */
using System.Collections.Generic;

using Common.Events;

using Data;

using EnsureThat;

using global::Common.Extensions;

namespace Services.Contracts.Events
{
    public class ReportVariablesChangedEvent : IDomainEvent
    {
        public ReportVariablesChangedEvent(IEnumerable<IReportVariable> reportVariables)
        {
            Ensure.That(reportVariables, nameof(reportVariables)).IsNotNull();
            this.Variables = reportVariables.ToReadOnly();
        }

        public IReadOnlyCollection<IReportVariable> Variables { get; }
    }
}
