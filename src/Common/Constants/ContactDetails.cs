/*
 * Fixed vendor contact strings: a company name, a telephone number, an email address, and main and
 * support host names written without a URL scheme.
 */
namespace Common.Constants
{
    public static class ContactDetails
    {
        public const string CompanyName = "Sample Vendor Ltd";
        public const string TelephoneNumber = "+44 (0) 200 000 0000";
        public const string Email = "support@vendor.example";
        public const string MainPage = "vendor.example";
        public const string SupportPortal = "support.vendor.example";
    }
}
