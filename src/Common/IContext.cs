/*
 * Runs actions on an execution context, either blocking with Invoke or queued with BeginInvoke,
 * like a dispatcher.
 */
using System;

namespace Common
{
    public interface IContext
    {
        bool IsSynchronized { get;  }
        void Invoke(Action action);
        void BeginInvoke(Action action);

    }
}
