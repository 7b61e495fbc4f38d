/*
 * Implements IContext over a WPF Dispatcher so that actions run on the dispatcher's thread.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Common;

namespace Services.Application
{
    public sealed class WpfContext : IContext
    {
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Binds to the dispatcher of the thread that creates it, so it should be created on the UI
        /// thread.
        /// </summary>
        public WpfContext() : this(Dispatcher.CurrentDispatcher)
        {
        }

        public WpfContext(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher), $"{nameof(dispatcher)} cannot be null");
        }

        public bool IsSynchronized
        {
            get { return Thread.CurrentThread == _dispatcher.Thread; }
        }

        public void Invoke(Action action)
        {
            VerifyAction(action);

            // On the dispatcher thread the action runs directly; on any other thread,
            // Dispatcher.Invoke blocks until the action has run on the dispatcher thread.
            if (IsSynchronized)
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }

        public void BeginInvoke(Action action)
        {
            VerifyAction(action);

            // A call made on the dispatcher thread runs at once and synchronously instead of being
            // queued, so code after BeginInvoke already sees its effects.
            if (IsSynchronized)
            {
                action();
            }
            else
            {
                _dispatcher.BeginInvoke(action);
            }
        }

        private void VerifyAction(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action), $"{nameof(action)} cannot be null");
            }
        }
    }
}
