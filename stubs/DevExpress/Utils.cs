// Stands in for DevExpress (DevExpress.Utils, DevExpress.Utils.Commands, DevExpress.Portable.Input,
// DevExpress.Mvvm): the command base classes and small helpers that the parts name. Plain members
// that hold what is set on them; nothing here does the real library's work.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils
{
    public interface IConvertToInt<T>
    {
        int ToInt();
        T FromInt(int value);
    }

    public enum AzureCompatibility
    {
        Disable,
        Enable
    }

}

namespace DevExpress.Utils.Commands
{
    public interface ICommandUIState
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        bool Checked { get; set; }
    }

    public class DefaultCommandUIState : ICommandUIState
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool Checked { get; set; }
    }

    /// <summary>A command: Execute asks for its state, and runs ExecuteCore between the begin and end notices when it is enabled.</summary>
    public abstract class Command
    {
        public virtual string MenuCaption => GetType().Name;
        public virtual string Description => GetType().Name;

        public virtual ICommandUIState CreateDefaultCommandUIState() => new DefaultCommandUIState();

        public virtual bool CanExecute()
        {
            var state = CreateDefaultCommandUIState();
            UpdateUIState(state);
            return state.Enabled && state.Visible;
        }

        public virtual void UpdateUIState(ICommandUIState state) => UpdateUIStateCore(state);

        protected virtual void UpdateUIStateCore(ICommandUIState state)
        {
        }

        public virtual void ForceExecute(ICommandUIState state)
        {
            NotifyBeginCommandExecution(state);
            try
            {
                ExecuteCore();
            }
            finally
            {
                NotifyEndCommandExecution(state);
            }
        }

        public virtual void Execute()
        {
            var state = CreateDefaultCommandUIState();
            UpdateUIState(state);
            if (state.Enabled && state.Visible)
                ForceExecute(state);
        }

        protected virtual void ExecuteCore()
        {
        }

        protected virtual void NotifyBeginCommandExecution(ICommandUIState state)
        {
        }

        protected virtual void NotifyEndCommandExecution(ICommandUIState state)
        {
        }
    }

    public abstract class ControlCommand<TControl, TCommandId> : Command
        where TCommandId : struct
    {
        protected ControlCommand(TControl control)
        {
            Control = control;
        }

        public TControl Control { get; }
        public abstract TCommandId Id { get; }
    }
}

namespace DevExpress.Portable.Input
{
    public interface IPortableCursor
    {
    }
}

namespace DevExpress.Mvvm
{
    /// <summary>A command that calls the delegates it was given.</summary>
    public class DelegateCommand<T> : System.Windows.Input.ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Raised only by RaiseCanExecuteChanged in this stub; DevExpress's DelegateCommand by
        /// default also relays WPF's CommandManager.RequerySuggested.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A parameter that is not a T becomes default(T) here; DevExpress converts the parameter
        /// to T where it can.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter is T t ? t : default);

        public void Execute(object parameter) => _execute?.Invoke(parameter is T t ? t : default);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
