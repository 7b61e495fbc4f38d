/*
 * Wraps an XBRL unit for display: while enabled it shows the unit's name and a visible image, and
 * while disabled it shows a fixed row of dashes and collapses the image.
 */
using System.Windows;

namespace Data
{
    public class CustomCurrency
    {
        public CustomCurrency()
        {
            IsEnabled = true;
        }

        public XbrlUnit Currency { get; set; }

        public bool IsEnabled { get; set; }

        public string Name
        {
            get
            {
                // Currency must be set while the entry is enabled, because its Name is read here.
                if (IsEnabled)
                {
                    return Currency.Name;
                }

                return "---------------------------------------------------------------";
            }
        }

        public Visibility ImageVisibility
        {
            get
            {
                if (IsEnabled)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }
    }
}
