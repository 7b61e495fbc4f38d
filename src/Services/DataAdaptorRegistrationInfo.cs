/*
 * Pairs a data adaptor with the scope it is registered under; the constructor rejects a null
 * adaptor but stores any scope value as given.
 */
using Data;
using EnsureThat;
using Services.Contracts.Data;

namespace Services
{
    internal sealed class DataAdaptorRegistrationInfo
    {
        /// <exception cref="EnsuranceException">
        /// dataAdaptor was null.
        /// </exception>
        public DataAdaptorRegistrationInfo(IDataAdaptor dataAdaptor, DataAdaptorScope scope)
        {
            Ensure.That(dataAdaptor, nameof(dataAdaptor)).IsNotNull();

            DataAdaptor = dataAdaptor;
            Scope = scope;
        }

        public IDataAdaptor DataAdaptor { get; }
        public DataAdaptorScope Scope { get; }
    }
}
