/*
 * Base for view models. It adds an IsBusy flag that notifies only on an actual change and captures
 * a dispatcher at construction: the application's if one exists, otherwise the constructing
 * thread's.
 */
namespace Common.ViewModelInfrastructure
{
   using System.Windows;
   using System.Windows.Threading;

   using Common.Interfaces;

   public abstract class ViewModel : NotifyPropertyChanged, IBusyIndicative
   {
      #region Fields

      private bool _isBusy;

      #endregion

      #region Constructors and Destructors

      protected ViewModel()
      {
         Dispatcher = Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher;
      }

      #endregion

      #region Public Properties

      public virtual bool IsBusy
      {
         get
         {
            return _isBusy;
         }

         set
         {
            if (value == _isBusy)
            {
               return;
            }

            _isBusy = value;
            OnPropertyChanged(nameof(IsBusy));
         }
      }

      protected Dispatcher Dispatcher { get; }

      #endregion

      #region Methods

      protected void ForceUIPump()
      {
         // Blocks until the dispatcher has run its queued work above Background priority, such as
         // pending rendering and binding updates.
         Dispatcher.Invoke(delegate { }, DispatcherPriority.Background);
      }

      #endregion
   }
}
