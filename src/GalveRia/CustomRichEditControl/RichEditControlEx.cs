/*
 * Customizes the DevExpress WPF rich-edit control: the type registers itself for spell checking,
 * exposes its document model publicly and builds a custom inner control. That inner control copies
 * the owner's DPI into the document server's private fields and supplies a cursor calculator that
 * shows an arrow wherever the base calculator would show the size-all cursor.
 */
using DevExpress.Portable.Input;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Layout;
using DevExpress.XtraRichEdit.Model;
using DevExpress.XtraRichEdit.Mouse;
using DevExpress.XtraRichEdit.SpellChecker;
using DevExpress.XtraRichEdit.Utils;
using DevExpress.XtraSpellChecker.Native;
using GalveRia.Automation;
using System.Drawing;
using System.Reflection;
using System.Windows.Automation.Peers;

// ReSharper disable once CheckNamespace
namespace GalveRia.CustomRichEditControl
{
  public sealed class RichEditControlEx : RichEditControl
  {
    /// <summary>
    /// Runs once for the type and maps this subclass to the rich-edit spell-check controller in the
    /// shared manager.
    /// </summary>
    static RichEditControlEx()
    {
      SpellCheckTextControllersManager.Default.RegisterClass(typeof(RichEditControlEx), typeof(RichEditSpellCheckController));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new RichEditControlAutomationPeer(this);
    }

    public new DocumentModel DocumentModel => base.DocumentModel;

    protected override InnerRichEditControl CreateInnerControl()
    {
      return new CustomInnerRichEditControl(this, DpiX, DpiY);
    }
  }

  public class CustomInnerRichEditControl : InnerRichEditControl
  {
    public CustomInnerRichEditControl(IInnerRichEditControlOwner owner, float dpiX, float dpiY) : base(owner)
    {
      // Private fields are looked up on the declaring InnerRichEditDocumentServer type, because
      // reflection does not find a base class's private fields through a derived type; if a field
      // name is absent, GetField returns null and SetValue throws.
      typeof(InnerRichEditDocumentServer)
        .GetField("dpiX", BindingFlags.NonPublic | BindingFlags.Instance)
        .SetValue(this, dpiX);

      typeof(InnerRichEditDocumentServer)
        .GetField("dpiY", BindingFlags.NonPublic | BindingFlags.Instance)
        .SetValue(this, dpiY);
    }

    protected override MouseCursorCalculator CreateMouseCursorCalculator()
    {
      return new CustomMouseCursorCalculator(ActiveView);
    }
  }

  public class CustomMouseCursorCalculator : MouseCursorCalculator
  {
    public CustomMouseCursorCalculator(RichEditView view) : base(view)
    {
    }

    public override IPortableCursor Calculate(RichEditHitTestResultCore hitTestResult, Point physicalPoint)
    {
      var cursor = base.Calculate(hitTestResult, physicalPoint);

      // Only the size-all cursor is swapped for an arrow; every other cursor passes through
      // unchanged.
      if (cursor != RichEditCursors.SizeAll)
      {
        return cursor;
      }

      return RichEditCursors.Arrow;
    }
  }
}
