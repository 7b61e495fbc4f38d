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

      public override object GetValue()
      {
         // Before any SetValue the type is unknown, so this throws if nothing was ever stored; the
         // created type needs a parameterless constructor, which may be non-public.
         return base.GetValue() ?? Activator.CreateInstance(_valueType, true);
      }

      public override void SetValue(object newValue)
      {
         Ensure.That(newValue, "newValue").IsNotNull();
         // Records the type so a replacement can be created after the externally held value is
         // collected.
         _valueType = newValue.GetType();
         base.SetValue(newValue);
      }

      #endregion
   }
}
