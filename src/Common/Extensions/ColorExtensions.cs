namespace Common.Extensions
{
    /// <summary>
    /// 032's formatted tables dialog hands the table settings' WPF colours to
    /// code that takes System.Drawing colours.
    /// </summary>
    public static class ColorExtensions
    {
        public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
