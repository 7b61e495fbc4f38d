/*
 * Implements INotifyDataErrorInfo over a map from property name to error messages, filled by the
 * FluentValidation validator that GetValidator returns. SetAndValidateValue writes a field, starts
 * validation of that one property without waiting, runs the callback and raises PropertyChanged.
 * ValidateAllAsync validates the whole object and reports every property whose errors appeared or
 * disappeared. Each update of the map is followed by ErrorsChanged for the affected name.
 */
namespace Common.ViewModelInfrastructure
{
   using System;
   using System.Collections;
   using System.Collections.Concurrent;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Runtime.CompilerServices;
   using System.Threading.Tasks;

   using FluentValidation;
   using FluentValidation.Internal;

   public abstract class ValidatableViewModel : ViewModel, INotifyDataErrorInfo
   {
      #region Fields

      private readonly IDictionary<string, IEnumerable<string>> _errors = new ConcurrentDictionary<string, IEnumerable<string>>();

      #endregion

      #region Public Events

      public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

      #endregion

      #region Public Properties

      /// <summary>
      /// A property mapped to an empty list counts as valid, so only non-empty lists make this
      /// true.
      /// </summary>
      public bool HasErrors => _errors.Values.Any(l => l.Any());

      #endregion

      #region Public Methods and Operators

      /// <summary>
      ///    Mantain backward compatibility between validatable and regular view models.
      /// </summary>
      protected bool SetAndValidateValue<T>(ref T? field, T? value, [CallerMemberName] string? propertyName = null)
      {
         return SetAndValidateValue(ref field, value, null, propertyName);
      }

      protected bool SetAndValidateValue<T>(ref T? field, T? value, Action? callbackAction, [CallerMemberName] string? propertyName = null)
      {
         if (Equals(field, value))
         {
            return false;
         }

         field = value;

         // ValidateAsync is async void. If the validator finishes synchronously, the errors are
         // stored before PropertyChanged fires; otherwise they arrive later, along with
         // ErrorsChanged.
         ValidateAsync(propertyName);
         callbackAction?.Invoke();

         OnPropertyChanged(propertyName);

         return true;
      }

      /// <summary>
      ///    Get validator of the validatable view model.
      /// </summary>
      /// <returns>Null if no validator is defined. Otherwise - a validator instance.</returns>
      protected virtual IValidator? GetValidator()
      {
         return null;
      }

      protected async void ValidateAsync(string propertyName)
      {
         await ValidateByPropertyNameAsync(propertyName);
      }

      protected async void ValidateAsync<T>(Expression<Func<T?>> propertyExpression)
      {
         string propertyName = PropertyNameHelper.GetPropertyName(propertyExpression);

         await ValidateByPropertyNameAsync(propertyName);
      }

      /// <summary>
      ///    Clears errors for the entire entity.
      ///    This can occur when a validator is at first defined and then the validator definition gets removed.
      /// </summary>
      protected void ClearErrors()
      {
         // When no property has errors, nothing is cleared or raised, so entries holding empty
         // lists stay.
         if (!HasErrors)
         {
            return;
         }

         // Names are copied before clearing so each can be announced. Listeners that ask
         // afterwards get null from GetErrors.
         var oldErrorProperites = _errors.Keys.ToList();
         _errors.Clear();
         foreach (var property in oldErrorProperites)
         {
            RaiseErrorsChanged(property);
         }
      }

      protected async void ValidateAllAsync()
      {
         var validator = GetValidator();
         if (validator == null)
         {
            ClearErrors();
            return;
         }

         // A snapshot of the names that had errors, used after validation to announce the ones
         // that no longer do.
         var oldInvalidProperties = GetInvalidPropertyNames();

         // The map stays empty until the awaited result arrives, so HasErrors reads false
         // meanwhile.
         _errors.Clear();
         var validationResult = await validator.ValidateAsync(new ValidationContext<object>(this));
         if (validationResult.IsValid)
         {
            // All properties are valid. Clear errors
            var descriptor = validator.CreateDescriptor();
            // Announces every property that has rules, since any of them may have had errors
            // before.
            foreach (var propertyValidators in descriptor.GetMembersWithValidators())
            {
               RaiseErrorsChanged(propertyValidators.Key);
            }
         }
         else
         {
            // Update error string for invalid properties. There might be validation errors on multiple error messages for a given property.
            foreach (var errorGroup in validationResult.Errors.GroupBy(e => e.PropertyName))
            {
               var propertyName = errorGroup.Key;
               // Several failures of one property are kept together as a single array of messages.
               _errors[errorGroup.Key] = errorGroup.Select(e => e.ErrorMessage).ToArray();
               RaiseErrorsChanged(propertyName);

               oldInvalidProperties.Remove(propertyName);
            }

            // Clear errors for all other invalid properties
            foreach (var propertyName in oldInvalidProperties)
            {
               // Example: Name and Age failed before and only Age fails now. Age is stored and
               // announced above, and Name is announced here with no entry, so GetErrors("Name")
               // returns null.
               RaiseErrorsChanged(propertyName);
            }
         }
      }
    
      protected bool IsValid(string propertyName)
      {
         var propertyErrors = GetErrors(propertyName);
         // A missing entry and an empty list both mean valid.
         return propertyErrors == null || !propertyErrors.Cast<string>().Any();
      }

      public IEnumerable GetErrors(string propertyName)
      {
         // A null name returns null instead of object-level errors, and an unknown name also
         // returns null.
         if (propertyName == null)
         {
            return null;
         }

         _errors.TryGetValue(propertyName, out IEnumerable<string>? errorList);

         return errorList;
      }

      #endregion

      #region Methods

      private async Task ValidateByPropertyNameAsync(string propertyName)
      {
         // Null or empty names skip validation.
         if (string.IsNullOrEmpty(propertyName))
         {
            return;
         }

         var validator = GetValidator();
         if (validator == null)
         {
            return;
         }

         // The selector runs only the rules for this property, so other properties' entries stay
         // as they were.
         var selector = new MemberNameValidatorSelector(new[] { propertyName });
         var context = new ValidationContext<object>(this, new FluentValidation.Internal.PropertyChain(), selector);

         // Validate
         var result = await validator.ValidateAsync(context);

         // A valid result stores an empty list rather than removing the name.
         _errors[propertyName] = result.IsValid ? Enumerable.Empty<string>() : result.Errors.Select(e => e.ErrorMessage).ToArray();
         RaiseErrorsChanged(propertyName);
      }

      private void RaiseErrorsChanged(string propertyName)
      {
         ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
      }

      private ISet<string> GetInvalidPropertyNames()
      {
         var invalidProperties = _errors.Where(e => e.Value.Any()).Select(e => e.Key);
         return new HashSet<string>(invalidProperties);
      }
               
      #endregion
   }
}
