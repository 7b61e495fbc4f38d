/*
 * Immutable holder that pairs an adaptor type with a default data object and an optional
 * connection id, with null checks at construction.
 */
using Data;

using EnsureThat;

using SuccincT.Options;

namespace Services.Contracts.CalculationAdaptor
{
    public sealed class TableDataAdaptor
    {
        public TableDataAdaptor(TableDataAdaptorType dataAdaptorType, IGenericDataObject defaultDataObject, Option<string> connectionId)
        {
            Ensure.That(defaultDataObject, nameof(defaultDataObject)).IsNotNull();
            // This rejects only a null Option reference; an empty Option, meaning no connection
            // id, is accepted.
            Ensure.That(connectionId, nameof(connectionId)).IsNotNull();

            this.DataAdaptorType = dataAdaptorType;
            this.DefaultDataObject = defaultDataObject;
            this.ConnectionId = connectionId;
        }

        public TableDataAdaptorType DataAdaptorType { get; }
        public IGenericDataObject DefaultDataObject { get; }
        public Option<string> ConnectionId { get; }
    }
}
