/*
 * Keeps a TextBox caret in place when its text changes to a different string with the same numeric
 * value, such as a reformat from "1234" to "1,234". Each TextChanged parses the text as a decimal
 * using the CultureInfo attached to the TextBox. A new value is recorded together with the text
 * and caret at that moment. A repeat of the recorded value asks NumberCaretCalculator for a caret
 * position from the recorded text and caret, the new text and the culture's decimal separator.
 * Setting the Language attached property replaces the attached CultureInfo.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Common.Services;

namespace GalveRia.Behaviors
{
   public class AdjustTextBoxCaretBehavior : Behavior<TextBox>
   {
      #region Private fields

      private readonly NumberCaretCalculator _numberCaretCalculator = new NumberCaretCalculator();
      /// <summary>
      /// Text, caret and value from the last change that produced a new number. They stay fixed
      /// while later changes parse to that same number, so each caret calculation starts from that
      /// text.
      /// </summary>
      private string _previousText = string.Empty;
      private int _previousCaretPosition;
      private decimal? _previousValue;

      #endregion

      #region Dependency Properties

      /// <summary>
      /// The default "en-gb" does not run OnLanguageChanged, so until Language is set the
      /// CultureInfo property keeps its own default.
      /// </summary>
      public static DependencyProperty LanguageProperty =
          DependencyProperty.RegisterAttached("Language",
              typeof(String),
              typeof(AdjustTextBoxCaretBehavior),
              new PropertyMetadata("en-gb", OnLanguageChanged));

      /// <summary>
      /// The default is read once, when the type's static fields are initialized, not each time a
      /// TextBox is checked.
      /// </summary>
      public static DependencyProperty CultureInfoProperty =
          DependencyProperty.RegisterAttached("CultureInfo",
              typeof(CultureInfo),
              typeof(AdjustTextBoxCaretBehavior),
              new PropertyMetadata(CultureInfo.CurrentCulture));

      public static string GetLanguage(DependencyObject obj)
      {
         return (string)obj.GetValue(LanguageProperty);
      }

      public static void SetLanguage(DependencyObject obj, string value)
      {
         obj.SetValue(LanguageProperty, value);
      }

      public static CultureInfo GetCultureInfo(DependencyObject obj)
      {
         return (CultureInfo)obj.GetValue(CultureInfoProperty);
      }

      public static void SetCultureInfo(DependencyObject obj, CultureInfo value)
      {
         obj.SetValue(CultureInfoProperty, value);
      }

      private static void OnLanguageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         // Builds the culture from the new name; a name that CultureInfo does not recognize raises
         // an exception here.
         SetCultureInfo(d, new CultureInfo(GetLanguage(d)));
      }

      #endregion

      protected override void OnAttached()
      {
         base.OnAttached();

         AssociatedObject.TextChanged += TextChanged;
      }

      protected override void OnDetaching()
      {
         base.OnDetaching();

         AssociatedObject.TextChanged -= TextChanged;
      }

      private void TextChanged(object sender, TextChangedEventArgs e)
      {
         decimal number;
         // NumberStyles.Any accepts group separators, currency symbols, signs and exponents, so
         // "1,234" and "1234" both parse to 1234 under en-GB.
         var isNumber = decimal.TryParse(AssociatedObject.Text, NumberStyles.Any, GetCultureInfo(AssociatedObject), out number);
         if (!isNumber)
         {
            // Forgetting the value makes the next numeric text always count as new, since null
            // never equals a decimal.
            _previousValue = null;
            return;
         }

         // Compares by value, so "1.50" and "1.5" are equal decimals and changing one into the
         // other moves the caret instead of recording new state.
         if (_previousValue == number)
         {
            AssociatedObject.CaretIndex = _numberCaretCalculator.CalculateCurrentCaretPosition(_previousText, _previousCaretPosition, AssociatedObject.Text, GetCultureInfo(AssociatedObject).NumberFormat.NumberDecimalSeparator);
         }
         else
         {
            _previousValue = number;
            _previousText = AssociatedObject.Text;
            _previousCaretPosition = AssociatedObject.CaretIndex;
         }
      }
   }
}
