/*
 * Exposes a DevExpress ColorEdit to UI Automation through the Value pattern, so automation clients
 * read the color as text and set it from a "#" string of four hex byte pairs, converted into the
 * editor's Color.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Media;
using DevExpress.Xpf.Editors;

namespace GalveRia.Automation.ColorEdit
{
   public sealed class ColorEditAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
   {
      /// <summary>
      /// A single group repeated four times; Captures keeps all four matches in order, and
      /// IgnoreCase accepts lower-case hex digits.
      /// </summary>
      private static readonly Regex RgbaRegex = new Regex("^#([0-9A-F]{2}){4}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

      private readonly DevExpress.Xpf.Editors.ColorEdit _owner;

      public ColorEditAutomationPeer(DevExpress.Xpf.Editors.ColorEdit owner) : base(owner)
      {
         _owner = owner;
      }

      /// <summary>
      /// Only the Value pattern is served by this peer; every other pattern request goes to the
      /// base peer.
      /// </summary>
      public override object GetPattern(PatternInterface patternInterface)
      {
         if (patternInterface == PatternInterface.Value)
         {
            return this;
         }

         return base.GetPattern(patternInterface);
      }

      public void SetValue(string value)
      {
         Match result = RgbaRegex.Match(value);
         if (!result.Success)
         {
            throw new ArgumentException("String does not match the RGBA color format.", nameof(value));
         }

         // Captures come in alpha, red, green, blue order, e.g. "#FF102030" gives A=255, R=16,
         // G=32, B=48.
         var caps = result.Groups[1].Captures;

         byte alpha = Convert.ToByte(caps[0].Value, 16);
         byte red = Convert.ToByte(caps[1].Value, 16);
         byte green = Convert.ToByte(caps[2].Value, 16);
         byte blue = Convert.ToByte(caps[3].Value, 16);

         _owner.Color = Color.FromArgb(alpha, red, green, blue);
      }

      /// <summary>
      /// Color.ToString yields the same "#AARRGGBB" form that SetValue parses for ordinary sRGB
      /// colors.
      /// </summary>
      public string Value => _owner.Color.ToString();

      public bool IsReadOnly => _owner.IsReadOnly;
   }
}
