/*
 * Wraps either a synchronous action or a Task-returning function, plus an optional can-execute
 * predicate, as a WPF command. Each delegate is held in an MvvmLight weak wrapper, and a wrapper
 * whose target has been collected reports IsAlive false and is skipped. ExecuteAsync returns the
 * async delegate's task so callers can await it. The ICommand Execute starts the delegates without
 * waiting. CanExecute gates both paths. The protected constructor lets a subclass supply delegates
 * later through the Initialize methods.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using EnsureThat;
using GalaSoft.MvvmLight.Helpers;

namespace Common.Commands
{
    public class AsyncRelayCommand : IAsyncCommand
    {
        /// <summary>
        /// Each public constructor fills exactly one of _execute and _asyncExecute; _canExecute
        /// stays null when no predicate is given, which makes CanExecute return true.
        /// </summary>
        private WeakAction _execute;
        private WeakFunc<Task> _asyncExecute;
        private WeakFunc<bool> _canExecute;

        public AsyncRelayCommand(Action execute, Func<bool> canExecute)
        {
            InitializeDelegates(execute, canExecute);
        }

        public AsyncRelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public AsyncRelayCommand(Func<Task> asyncExecute, Func<bool> canExecute)
        {
            InitializeAsyncDelegates(asyncExecute, canExecute);
        }

        public AsyncRelayCommand(Func<Task> asyncExecute) : this(asyncExecute, null)
        {
        }

        /// <summary>
        /// Leaves every delegate null, so until a subclass calls an Initialize method, ExecuteAsync
        /// returns a completed task and Execute does nothing.
        /// </summary>
        protected AsyncRelayCommand()
        {
        }

        protected void InitializeAsyncDelegates(Func<Task> asyncExecute, Func<bool> canExecute)
        {
            Ensure.That(asyncExecute, nameof(asyncExecute)).IsNotNull();
            _asyncExecute = new WeakFunc<Task>(asyncExecute);

            if (canExecute != null)
            {
                _canExecute = new WeakFunc<bool>(canExecute);
            }
        }

        protected void InitializeAsyncDelegates(Func<Task> asyncExecute)
        {
            InitializeAsyncDelegates(asyncExecute, null);
        }

        protected void InitializeDelegates(Action execute, Func<bool> canExecute)
        {
            Ensure.That(execute, nameof(execute)).IsNotNull();
            _execute = new WeakAction(execute);

            if (canExecute != null)
            {
                _canExecute = new WeakFunc<bool>(canExecute);
            }
        }

        protected void InitializeDelegates(Action execute)
        {
            InitializeDelegates(execute, null);
        }

        /// <summary>
        /// Prefers the async delegate and hands back its own task; otherwise it runs the action
        /// synchronously and returns a completed task, as it also does when CanExecute is false.
        /// </summary>
        public Task ExecuteAsync()
        {
            if (!CanExecute(null))
            {
                return Task.FromResult(0);
            }

            if (_asyncExecute != null && _asyncExecute.IsAlive)
            {
                return _asyncExecute.Execute();
            }

            if (_execute != null && _execute.IsAlive)
            {
                _execute.Execute();
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// If both delegates were set, both run; the async delegate's task is dropped, so this call
        /// neither waits for it nor observes its exceptions.
        /// </summary>
        public void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;

            if (_execute != null && _execute.IsAlive)
            {
                _execute.Execute();
            }
            if (_asyncExecute != null && _asyncExecute.IsAlive)
            {
                _asyncExecute.Execute();
            }
        }

        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            // A static predicate has no target to collect, so it counts as alive; an instance
            // predicate whose target is gone makes the command report false.
            return ((_canExecute.IsStatic || _canExecute.IsAlive) && _canExecute.Execute());
        }

        public event EventHandler CanExecuteChanged
        {
            // Without a predicate there is nothing to re-query, so handlers are not kept; a
            // handler added before an Initialize call sets a predicate is therefore lost.
            add { if (_canExecute != null) CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null) CommandManager.RequerySuggested -= value; }
        }
    }
}
