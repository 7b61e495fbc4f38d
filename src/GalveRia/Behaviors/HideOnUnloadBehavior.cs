/*
 * Shows or hides a ribbon page group in step with another element: the group becomes visible when
 * Source raises Loaded and hidden when it raises Unloaded. Changing Source moves both
 * subscriptions from the old element to the new one, so only the current Source drives the group.
 * Assigning Source does not itself change the group's visibility; only a later Loaded or Unloaded
 * does.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.Xpf.Ribbon;
using System.Windows;
using System.Windows.Interactivity;

namespace GalveRia.Behaviors
{
   [ExcludeFromCodeCoverage]
   internal sealed class HideOnUnloadBehavior : Behavior<RibbonPageGroup>
   {
      #region Dependency Properties

      /// <summary>
      /// The change callback is the only place where subscriptions to Source are made or removed.
      /// </summary>
      public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(FrameworkElement), typeof(HideOnUnloadBehavior), new PropertyMetadata(null, OnSourceChanged));

      public FrameworkElement Source
      {
         get => (FrameworkElement)GetValue(SourceProperty);
         set => SetValue(SourceProperty, value);
      }

      #endregion //Dependency Properties

      #region Private methods

      private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         ((HideOnUnloadBehavior)d).OnSourceChanged(e);
      }

      private void OnSourceChanged(DependencyPropertyChangedEventArgs e)
      {
         // The type patterns skip null on either side, so clearing Source only unsubscribes, and a
         // first assignment only subscribes.
         if (e.OldValue is FrameworkElement oldSource)
         {
            oldSource.Loaded -= OnSourceLoaded;
            oldSource.Unloaded -= OnSourceUnloaded;
         }

         if (e.NewValue is FrameworkElement newSource)
         {
            newSource.Loaded += OnSourceLoaded;
            newSource.Unloaded += OnSourceUnloaded;
         }
      }

      private void OnSourceLoaded(object o, RoutedEventArgs args)
      {
         AssociatedObject.IsVisible = true;
      }

      private void OnSourceUnloaded(object o, RoutedEventArgs args)
      {
         AssociatedObject.IsVisible = false;
      }

      #endregion // Private methods
   }
}
