/*
 * Immutable settings for exporting tables to Excel: report mode, sheet protection with its
 * password, and the destination scale, all fixed at construction.
 */
using Services.Contracts.Taxonomy;

namespace GalveRia.DpmServices.Models
{
    public sealed class DpmTablesToExcelExportOptions
    {
        public DpmTablesToExcelExportOptions(bool isReport, bool isProtected, string password, Data.IScale destinationScale)
        {
            IsReport = isReport;
            IsProtected = isProtected;
            Password = password;
            DestinationScale = destinationScale;
        }

        public bool IsReport { get; }

        public bool IsProtected { get; }

        public string Password { get; }

        public Data.IScale DestinationScale { get; }
    }
}
