using System.Diagnostics.CodeAnalysis;
using CommonServiceLocator;
using Services.Contracts.CurrentDocument;
using System.Windows;
using System.Windows.Interactivity;
using Telerik.Windows.Controls;

namespace GalveRia.Behaviors
{
   /// <summary>
   /// Marks the current document dirty when a grid cell edit actually changes the value.
   /// </summary>
   [ExcludeFromCodeCoverage]
   public class RadGridViewCellEditingMakeDocumentDirtyBehavior : Behavior<RadGridView>
   {
      #region Overrides

      protected override void OnAttached()
      {
         AttachHandlers();
      }

      #endregion

      #region Private methods

      private void AttachHandlers()
      {
         // The weak subscription lets the grid be collected even though no detach is performed.
         WeakEventManager<RadGridView, Telerik.Windows.Controls.GridViewCellEditEndedEventArgs>.
            AddHandler(AssociatedObject, "CellEditEnded", MakeCurrentDocumentDirty);
      }

      private static void MakeCurrentDocumentDirty(object sender, Telerik.Windows.Controls.GridViewCellEditEndedEventArgs e)
      {
         // The values are compared with Equals, so equal boxed values held in different
         // instances count as unchanged. A null current document would throw.
         if (!Equals(e.NewData, e.OldData))
         {
            ServiceLocator.Current.GetInstance<ICurrentDocumentService>().CurrentDocument.IsDirty = true;
         }
      }

      #endregion //Private methods
   }
}
