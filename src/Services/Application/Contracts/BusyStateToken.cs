/*
 * Marks a BusyState busy for the token's lifetime. The constructor increments the busy count and
 * Dispose decrements it once, so a using block keeps the pair balanced.
 */
using System;

using EnsureThat;


namespace Services.Application.Contracts
{
    public sealed class BusyStateToken : IDisposable
    {
        private bool _isDisposed;


        public BusyStateToken(BusyState state)
        {
            Ensure.That(state, nameof(state)).IsNotNull();

            State = state;
            State.IncreaseBusiness();
        }

        public BusyState State { get; }

        public void Dispose()
        {
            if (_isDisposed)
                return;

            State.DecreaseBusiness();

            _isDisposed = true;
        }
    }
}
