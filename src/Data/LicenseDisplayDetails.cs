/*
 * Holds licence and support contact details as ready-made text for display. Each of the two
 * support blocks has four text fields, and a visibility property derived from them that is worked
 * out on every read. The class raises no change notifications, so a binding is not told when a
 * field or the derived visibility changes.
 */
using System.Windows;

namespace Data
{
    /// <summary>
    /// Licence and support contact details, as text, for display.
    /// </summary>
    public class LicenseDisplayDetails
    {
        public string LicenseType { get; set; }

        /// <summary>
        /// The date is stored as text, so any formatting happens before it is set.
        /// </summary>
        public string LicensePeriodEndDate { get; set; }

        public string ClientName { get; set; }

        public string NumberOfSeats { get; set; }

        public string ClientContactName { get; set; }

        public string ClientContactEmail { get; set; }

        public string Username { get; set; }

        public Visibility PrimarySupportVisible
        {
            get
            {
                // A support block is hidden only when all four of its fields are null or empty.
                bool isEmpty = (string.IsNullOrEmpty(this.PrimarySupportName)
                                && string.IsNullOrEmpty(this.PrimarySupportTelNo)
                                && string.IsNullOrEmpty(this.PrimarySupportEmail)
                                && string.IsNullOrEmpty(this.PrimarySupportPortal));

                // The block is Collapsed rather than Hidden, so it takes no layout space.
                return isEmpty ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string PrimarySupportName { get; set; }

        public string PrimarySupportTelNo { get; set; }

        public string PrimarySupportEmail { get; set; }

        public string PrimarySupportPortal { get; set; }

        public Visibility SecondarySupportVisible
        {
            get
            {
                // Uses the same rule as the primary block. A block with only a telephone number
                // stays Visible, and a field holding only spaces counts as filled because
                // IsNullOrEmpty does not trim.
                bool isEmpty = (string.IsNullOrEmpty(this.SecondarySupportName)
                                && string.IsNullOrEmpty(this.SecondarySupportTelNo)
                                && string.IsNullOrEmpty(this.SecondarySupportEmail)
                                && string.IsNullOrEmpty(this.SecondarySupportPortal));

                return isEmpty ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string SecondarySupportName { get; set; }

        public string SecondarySupportTelNo { get; set; }

        public string SecondarySupportEmail { get; set; }

        public string SecondarySupportPortal { get; set; }
    }
}
