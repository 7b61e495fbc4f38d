/*
 * Swaps in ColorEditAutomationPeer so automation clients get a Value pattern for this editor.
 */
using System.Windows.Automation.Peers;

namespace GalveRia.Automation.ColorEdit
{
   public sealed class ColorEditEx : DevExpress.Xpf.Editors.ColorEdit
   {
      protected override AutomationPeer OnCreateAutomationPeer()
      {
         return new ColorEditAutomationPeer(this);
      }
   }
}
