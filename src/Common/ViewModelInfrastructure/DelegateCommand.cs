/*
 * Wraps an execute action and an optional can-execute predicate as a command; requery notification
 * comes from the Command base.
 */
namespace Common.ViewModelInfrastructure
{
   using System;

   using Kent.Boogaart.HelperTrinity.Extensions;

   public class DelegateCommand : Command
   {
      #region Fields

      private readonly Predicate<object> _canExecute;
      private readonly Action<object> _execute;

      #endregion

      #region Constructors and Destructors

      public DelegateCommand(Action<object> execute)
         : this(execute, null)
      {
      }

      public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
      {
         // Rejects a null execute action, while a null predicate is allowed.
         execute.AssertNotNull("execute");

         _execute = execute;
         _canExecute = canExecute;
      }

      #endregion

      #region Public Methods and Operators

      public override bool CanExecute(object parameter)
      {
         // Without a predicate, the command is always available for any parameter.
         if (_canExecute == null)
         {
            return true;
         }

         return _canExecute(parameter);
      }

      public override void Execute(object parameter)
      {
         _execute(parameter);
      }

      #endregion
   }
}
