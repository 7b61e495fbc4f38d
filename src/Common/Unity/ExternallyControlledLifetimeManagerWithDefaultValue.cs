namespace Common.Unity
{
   using System;

   using global::Unity;
   using global::Unity.Lifetime;

   using EnsureThat;

   /// <summary>
   /// Returns a fresh instance of the last stored value's type once the held value is gone, rather
   /// than null.
   /// </summary>
   public class ExternallyControlledLifetimeManagerWithDefaultValue : ExternallyControlledLifetimeManager
   {
      #region Fields

      private Type _valueType;

      #endregion

      #region Public Methods and Operators

      public override object GetValue(ILifetimeContainer container = null)
      {
         var value = base.GetValue(container);
         if (value != NoValue)
         {
            return value;
         }

         // No SetValue follows a value handed out here, so the lock that the base took for one
         // is let go. Before any SetValue the type is unknown, so this throws if nothing was ever
         // stored; the created type needs a parameterless constructor, which may be non-public.
         TryExit();
         return Activator.CreateInstance(_valueType, true);
      }

      public override void SetValue(object newValue, ILifetimeContainer container = null)
      {
         Ensure.That(newValue, "newValue").IsNotNull();
         // Records the type so a replacement can be created after the externally held value is
         // collected.
         _valueType = newValue.GetType();
         base.SetValue(newValue, container);
      }

      #endregion
   }
}
