/*
 * Lets XAML tag RadPane elements with a SetFocusTo value through an attached property, then make a
 * pane with a given value the active pane. Setting the property on a RadPane adds that pane to a
 * static registry keyed by the new value, and this registry is shared by every docking control.
 * SetPaneFocus looks up the key and activates the first registered pane that is not hidden. Panes
 * must be tagged before SetPaneFocus is called for their key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Enums;
using EnsureThat;
using Telerik.Windows.Controls;

namespace Common.Helpers.AvalonDock
{
   public sealed class FocusManager
   {
      public static readonly DependencyProperty TargetProperty =
         DependencyProperty.RegisterAttached(
            name: "Target",
            propertyType: typeof(SetFocusTo),
            ownerType: typeof(FocusManager),
            defaultMetadata: new PropertyMetadata(SetFocusTo.Undefined, OnTargetChanged));


      public static void SetTarget(DependencyObject element, SetFocusTo value)
      {
         element.SetValue(TargetProperty, value);
      }


      public static SetFocusTo GetTarget(DependencyObject element)
      {
         return (SetFocusTo)element.GetValue(TargetProperty);
      }

      /// <summary>
      /// Nothing here removes entries, so a pane given another value stays listed under its earlier
      /// key as well.
      /// </summary>
      private static readonly IDictionary<SetFocusTo, ICollection<RadPane>> RegisteredPanes =
         new Dictionary<SetFocusTo, ICollection<RadPane>>();


      /// <summary>
      /// WPF runs this callback only when the value actually changes, so setting the same value
      /// twice registers the pane once. Elements that are not RadPane are ignored.
      /// </summary>
      private static void OnTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var pane = d as RadPane;

         if (pane == null)
            return;

         var focusTo = (SetFocusTo)e.NewValue;

         ICollection<RadPane> panes;

         if (!RegisteredPanes.TryGetValue(focusTo, out panes))
            RegisteredPanes[focusTo] = panes = new List<RadPane>();

         panes.Add(pane);
      }


      public static void SetPaneFocus(RadDocking docking, SetFocusTo focusTarget)
      {
         Ensure.That(docking, nameof(docking)).IsNotNull();

         ICollection<RadPane> panes;

         if (!RegisteredPanes.TryGetValue(focusTarget, out panes))
            return;

         // Registration order decides which pane wins. If every pane for the key is hidden, the
         // active pane stays as it was.
         var firstVisiblePane = panes.FirstOrDefault(p => !p.IsHidden);

         if (firstVisiblePane != null)
            docking.ActivePane = firstVisiblePane;
      }
   }
}
