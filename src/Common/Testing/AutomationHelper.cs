/*
 * Attached properties for UI automation. IsBusy and HelpText both write into the standard
 * automation HelpText, while ID reuses the automation ID property itself.
 */
namespace Common.Testing
{
   using System.Windows;
   using System.Windows.Automation;

   public static class AutomationHelper
   {
      public static readonly DependencyProperty IsBusyProperty =
         DependencyProperty.RegisterAttached(
            "IsBusy", typeof(bool), typeof(AutomationHelper),
            new PropertyMetadata(OnIsBusyChanged));

      private static void OnIsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         // True becomes "Busy" and false an empty string. HelpText writes the same automation
         // property, so whichever of IsBusy or HelpText changed last decides the text.
         d.SetValue(AutomationProperties.HelpTextProperty, GetIsBusy(d) ? "Busy" : string.Empty);
      }

      public static void SetIsBusy(DependencyObject element, bool value)
      {
         element.SetValue(IsBusyProperty, value);
      }

      public static bool GetIsBusy(DependencyObject element)
      {
         return (bool)element.GetValue(IsBusyProperty);
      }

      /// <summary>
      /// Typed as object so any value can be set; automation receives its ToString text.
      /// </summary>
      public static readonly DependencyProperty HelpTextProperty =
         DependencyProperty.RegisterAttached(
            "HelpText", typeof(object), typeof(AutomationHelper),
            new PropertyMetadata(null, OnHelpTextChanged));

      private static void OnHelpTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         object? newValue = e.NewValue;
         // A null value yields an empty string rather than null.
         d.SetValue(AutomationProperties.HelpTextProperty, newValue != null ? newValue.ToString() : string.Empty);
      }

      public static void SetHelpText(UIElement element, string? value)
      {
         element.SetValue(HelpTextProperty, value);
      }

      public static string? GetHelpText(UIElement element)
      {
         return (string?)element.GetValue(HelpTextProperty);
      }

      /// <summary>
      /// An alias, not a new registration, so SetID and GetID read and write the same value as
      /// AutomationProperties.AutomationId.
      /// </summary>
      public static readonly DependencyProperty IDProperty = AutomationProperties.AutomationIdProperty;

      public static void SetID(UIElement element, string? value)
      {
         element.SetValue(IDProperty, value);
      }

      public static string? GetID(UIElement element)
      {
         return (string?)element.GetValue(IDProperty);
      }
   }
}
