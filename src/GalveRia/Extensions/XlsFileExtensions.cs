/*
 * Lists an XlsFile's sheet names by reading sheets 1 to SheetCount into a HashSet, so duplicate
 * names collapse and the result carries no order.
 */
using System.Collections.Generic;
using System.Linq;
using FlexCel.XlsAdapter;

namespace GalveRia.Extensions
{
    /// <summary>
    /// XlsFile Convenience Extensions
    /// </summary>
    public static class XlsFileExtensions
    {
        public static IEnumerable<string> GetSheetNames(this XlsFile file)
        {
            return new HashSet<string>(Enumerable.Range(1, file.SheetCount).Select(file.GetSheetName));
        }
    }
}
