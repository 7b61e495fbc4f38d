/*
 * Base for commands whose availability is re-queried through WPF's CommandManager. It raises that
 * requery on a dispatcher captured at construction: the application's if one exists, otherwise the
 * constructing thread's.
 */
namespace Common.ViewModelInfrastructure
{
   using System;
   using System.Threading;
   using System.Windows;
   using System.Windows.Input;
   using System.Windows.Threading;

   public abstract class Command : ICommand
   {
      #region Fields

      private readonly Dispatcher _dispatcher;

      #endregion

      #region Constructors and Destructors

      protected Command()
      {
         if (Application.Current != null)
         {
            _dispatcher = Application.Current.Dispatcher;
         }
         else
         {
            _dispatcher = Dispatcher.CurrentDispatcher;
         }
      }

      #endregion

      #region Public Events

      public event EventHandler CanExecuteChanged
      {
         add
         {
            // Subscribers join the global requery event, so any requery reaches them, not only one
            // for this command.
            CommandManager.RequerySuggested += value;
         }

         remove
         {
            CommandManager.RequerySuggested -= value;
         }
      }

      #endregion

      #region Public Properties

      public Dispatcher Dispatcher
      {
         get
         {
            return _dispatcher;
         }
      }

      #endregion

      #region Public Methods and Operators

      public abstract bool CanExecute(object parameter);

      public abstract void Execute(object parameter);

      #endregion

      #region Methods

      protected virtual void OnCanExecuteChanged()
      {
         // Called off the dispatcher thread, it re-invokes itself there synchronously, so the
         // caller waits until InvalidateRequerySuggested has run.
         if (!_dispatcher.CheckAccess())
         {
            _dispatcher.Invoke(new ThreadStart(OnCanExecuteChanged));
         }
         else
         {
            CommandManager.InvalidateRequerySuggested();
         }
      }

      #endregion

      #region UI Helper

      protected void ForceUIPump()
      {
         // Invoke waits for an empty delegate at Background priority, so queued dispatcher work of
         // higher priority, such as rendering and binding updates, runs first.
         Dispatcher.Invoke(delegate { }, DispatcherPriority.Background);
      }

      #endregion
   }
}
