/*
 * Holds the index and name of each import template sheet that carries no data, plus a
 * case-insensitive set of those names for lookup.
 */
using System;
using System.Collections.Generic;

namespace GalveRia.DpmServices
{
    internal static class ExcelImportTemplateSheets
    {
        public const int CoverPageIndex = 1;
        public const string CoverPageName = "Cover Page";

        public const int TocIndex = 2;
        public const string TocName = "TOC";

        public const int FactListIndex = 3;
        public const string FactListName = "Fact List";

        /// <summary>
        /// Comparison uses the invariant culture and ignores case, so "toc" and "TOC" match.
        /// </summary>
        public static readonly IReadOnlyCollection<string> NoDataSheetNames = 
            new HashSet<string>(StringComparer.InvariantCultureIgnoreCase)
            {
                CoverPageName,
                TocName,
                FactListName
            };
    }
}
