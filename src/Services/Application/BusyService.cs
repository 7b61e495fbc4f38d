using System;
using System.Collections.Generic;
using EnsureThat;
using Services.Application.Contracts;

namespace Services.Application
{
    /// <summary>
    ///   Service that represents busy state in the system.
    /// </summary>
    public sealed class BusyService : IBusyService
    {
        /// <summary>
        /// One BusyState per key, created on first request and kept for the life of the service;
        /// access goes through _lock.
        /// </summary>
        private readonly IDictionary<string, BusyState> _keyToBusyState = new Dictionary<string, BusyState>();
        private readonly object _lock = new object();

        /// <summary>
        ///   Gets busy state.
        /// </summary>
        /// <param name="key">
        ///   The unique identifier.
        /// </param>
        /// <returns>
        ///   Busy state for specified key.
        /// </returns>
        public BusyState GetBusyState(string key)
        {
            Ensure.That(key, nameof(key)).IsNotNullOrWhiteSpace();

            lock (_lock)
            {
                if (!_keyToBusyState.ContainsKey(key))
                {
                    _keyToBusyState[key] = new BusyState();
                }

                // Callers asking for the same key share the same BusyState instance.
                return _keyToBusyState[key];
            }
        }

        /// <summary>
        ///   Returns busy state token for specified key.
        /// </summary>
        /// <param name="key">
        ///   The key.
        /// </param>
        /// <param name="busyMessage">
        ///   The busy message.
        /// </param>
        /// <returns>
        ///   The <see cref="IDisposable"/> busy state token.
        /// </returns>
        public BusyStateToken GetBusyStateToken(string key, string busyMessage = null)
        {
            Ensure.That(key, nameof(key)).IsNotNullOrWhiteSpace();
            
            var result = new BusyStateToken(GetBusyState(key));
            // Passing BusyState.UsePreviousMessage keeps the current message; any other value,
            // including null, replaces it.
            if (busyMessage != BusyState.UsePreviousMessage)
            {
                result.State.Message = busyMessage;
            }

            return result;
        }
    }
}
