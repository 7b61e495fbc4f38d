/*
 * Base implementation of INotifyPropertyChanged. Each OnPropertyChanged overload funnels into the
 * one taking event args. The SetValue helpers write a backing field and raise the event only when
 * the value differs.
 */
namespace Common.ViewModelInfrastructure
{
   using System;
   using System.ComponentModel;
   using System.Linq.Expressions;
   using System.Runtime.CompilerServices;

   public abstract class NotifyPropertyChanged : INotifyPropertyChanged
   {
      #region Public Events

      public event PropertyChangedEventHandler? PropertyChanged;

      #endregion

      #region Methods

      /// <summary>
      /// CallerMemberName fills in the name of the calling member, so a property setter can call
      /// this without arguments.
      /// </summary>
      protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
      {
         OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }

      protected bool SetValue<T>(ref T? field, T? value, [CallerMemberName] string? propertyName = null)
      {
         return SetValue(ref field, value, (Action?)null, propertyName);
      }

      protected bool SetValue<T>(ref T? field, T? value, Action? callback, [CallerMemberName] string? propertyName = null)
      {
         // The static object.Equals compares by value where the type defines it. An equal value,
         // including null to null, returns false with no callback and no event.
         if (Equals(field, value))
         {
            return false;
         }

         field = value;

         // The callback runs after the field is written but before listeners hear of it, so it
         // sees the new value.
         if (callback != null)
         {
            callback();
         }

         OnPropertyChanged(propertyName);
         return true;
      }

      protected bool SetValue<T>(ref T? field, T? value, Expression<Func<T>> propertyExpression)
      {
         return SetValue(ref field, value, PropertyNameHelper.GetPropertyName(propertyExpression));
      }

      protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
      {
         string propertyName = PropertyNameHelper.GetPropertyName(propertyExpression);

         OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
      }

      protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
      {
         PropertyChanged?.Invoke(this, e);
      }
      #endregion
   }
}
