/*
 * Contract for running actions through a context, with Invoke and BeginInvoke variants.
 */
using System;


namespace Services.Application.Contracts
{
    public interface IContext
    {
        bool IsSynchronized { get; }

        void Invoke(Action action);

        void BeginInvoke(Action action);
    }
}
