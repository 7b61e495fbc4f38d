/*
 * Generic form of the relay command: each delegate receives a parameter of type T. CanExecute,
 * Execute and ExecuteAsync pass that value on, and delegates whose targets have been collected are
 * skipped. ExecuteAsync returns the async delegate's task for awaiting, and falls back to running
 * the action and returning a completed task. The ICommand Execute converts the untyped parameter
 * and runs both delegates without waiting. The protected constructor and Initialize methods let
 * subclasses set the delegates after construction.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using EnsureThat;
using GalaSoft.MvvmLight.Helpers;

namespace Common.Commands
{
    public class AsyncRelayCommand<T> : IAsyncCommand<T>
    {
        private WeakAction<T> _execute;
        private WeakFunc<T, Task> _asyncExecute;
        private WeakFunc<T, bool> _canExecute;

        public AsyncRelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            InitializeDelegates(execute, canExecute);
        }

        public AsyncRelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public AsyncRelayCommand(Func<T, Task> asyncExecute, Func<T, bool> canExecute)
        {
            InitializeAsyncDelegates(asyncExecute, canExecute);
        }

        public AsyncRelayCommand(Func<T, Task> asyncExecute) : this(asyncExecute, null)
        {
        }

        protected AsyncRelayCommand()
        {
        }

        protected void InitializeAsyncDelegates(Func<T, Task> asyncExecute, Func<T, bool> canExecute)
        {
            Ensure.That(asyncExecute, nameof(asyncExecute)).IsNotNull();
            _asyncExecute = new WeakFunc<T, Task>(asyncExecute);

            if (canExecute != null)
            {
                _canExecute = new WeakFunc<T, bool>(canExecute);
            }
        }

        protected void InitializeAsyncDelegates(Func<T, Task> asyncExecute)
        {
            InitializeAsyncDelegates(asyncExecute, null);
        }

        protected void InitializeDelegates(Action<T> execute, Func<T, bool> canExecute)
        {
            Ensure.That(execute, nameof(execute)).IsNotNull();
            _execute = new WeakAction<T>(execute);

            if (canExecute != null)
            {
                _canExecute = new WeakFunc<T, bool>(canExecute);
            }
        }

        protected void InitializeDelegates(Action<T> execute)
        {
            InitializeDelegates(execute, null);
        }

        /// <summary>
        /// Gets a typed value, so no conversion is needed; it returns a completed task when the
        /// command is disabled or no live delegate exists.
        /// </summary>
        public Task ExecuteAsync(T param)
        {
            if (!CanExecute(param))
            {
                return Task.FromResult(0);
            }

            if (_asyncExecute != null && _asyncExecute.IsAlive)
            {
                return _asyncExecute.Execute(param);
            }

            if (_execute != null && _execute.IsAlive)
            {
                _execute.Execute(param);
            }

            return Task.FromResult(0);
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;

            // A null parameter for a value type T is passed on as default(T), as in CanExecute; a
            // parameter of the wrong type throws InvalidCastException here.
            var value = parameter == null ? default(T) : (T)parameter;

            // As in the parameterless command, both delegates run if both were set, and the async
            // task is not awaited.
            if (_execute != null && _execute.IsAlive)
            {
                _execute.Execute(value);
            }
            if (_asyncExecute != null && _asyncExecute.IsAlive)
            {
                _asyncExecute.Execute(value);
            }
        }

        /// <summary>
        /// With no predicate the answer is true whatever the parameter's type. Otherwise a null
        /// argument for a value type becomes default(T), so for T = int the predicate sees 0. A
        /// null argument for a reference type is passed through as null. An argument of any other
        /// type yields false; for example, with T = int the string "5" gives false without calling
        /// the predicate. A collected predicate target also gives false.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            if (_canExecute.IsStatic || _canExecute.IsAlive)
            {
                if (parameter == null && typeof(T).IsValueType)
                {
                    return _canExecute.Execute(default(T));
                }

                if (parameter == null || parameter is T)
                {
                    return _canExecute.Execute((T)parameter);
                }
            }
            return false;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached only when a predicate exists, mirroring the parameterless
            // command.
            add { if (_canExecute != null) CommandManager.RequerySuggested += value; }
            remove { if (_canExecute != null) CommandManager.RequerySuggested -= value; }
        }
    }
}
