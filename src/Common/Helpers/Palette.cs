/*
 * Holds three colors for the UI. Two come from the Telerik Office2016 palette when an instance is
 * built, and one is fixed. Current is a shared, settable instance that stays null until something
 * assigns it.
 */
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Common.Helpers
{
   public sealed class Palette
   {
      public static Palette Current { get; set; }


      public Palette()
      {
         ProgressBarTextColor = Office2016Palette.Palette.MarkerInvertedColor;
         ProgressBarBackgroundColor = Office2016Palette.Palette.ReadOnlyBorderColor;
         TableContextualGroupColor = Colors.DarkKhaki;
      }


      public Color ProgressBarTextColor { get; }
      public Color ProgressBarBackgroundColor { get; }
      public Color TableContextualGroupColor { get; }
   }
}
