/*
 * Builds file dialog filter strings from a flags value of PathFilter. A combined value is split
 * into single flags by EnumHelper.GetFlags. Each flag is looked up in a static table, and the
 * segments are joined in that order. The two-argument overload moves one chosen flag to the front
 * so that it is listed first.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using Common.Extensions;
using Common.Helpers;
using Services.Application.Contracts;
using Services.Application.Properties;
using SuccincT.Functional;

namespace Services.Application
{
    internal sealed class FileFilterService : IFileFilterService
    {
        /// <summary>
        /// Each value is one dialog segment: a localized description with its patterns in brackets,
        /// a bar, then the patterns separated by semicolons. A flag with no entry here makes
        /// CreateFilter throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<PathFilter, string> Filters = new Dictionary<PathFilter, string>
        {
            [PathFilter.ReportFile] = Resources.PathFilterReport + " (*.rapd)|*.rapd",
            [PathFilter.TemplateFile] = Resources.PathFilterTemplate + " (*.rapt)|*.rapt",
            [PathFilter.ExcelOpenXml] = Resources.PathFilterExcel + " (*.xlsx)|*.xlsx",
            [PathFilter.ExcelAll] = Resources.PathFilterExcel + " (*.xls,*.xlsx,*.xlsm)|*.xls;*.xlsx;*.xlsm",
            [PathFilter.AllFiles] = Resources.PathFilterAll + " (*.*)|*.*",
            [PathFilter.Xml] = Resources.PathFilterXml + " (*.xml)|*.xml",
            [PathFilter.PdfFile] = Resources.PathFilterPdf + " (*.pdf)|*.pdf",
            [PathFilter.WordFile] = Resources.PathFilterWord + " (*.docx,*.docm)|*.docx;*.docm",
            [PathFilter.HtmlFile] = Resources.PathFilterHtml + " (*.html, *.xhtml)|*.html;*.xhtml",
            [PathFilter.OldReportFile] = Resources.PathFilterLegacyReport + " (*.rad)|*.rad",
            [PathFilter.OldTemplateFile] = Resources.PathFilterLegacyTemplate + " (*.rat)|*.rat",
            [PathFilter.TaxonomyPackage] = Resources.PathFilterTaxonomyPackage + " (*.taxp, *.taxps)|*.taxp;*.taxps"
        };

        public string GetFilter(PathFilter filter)
        {
            return SplitFilter(filter).Into(CreateFilter);
        }

        public string GetFilter(PathFilter topFilter, PathFilter allFilters)
        {
            // topFilter is put first and removed from the rest so it is not listed twice, and it
            // is included even when allFilters lacks it. For example, PdfFile as the top filter
            // with PdfFile|AllFiles gives the PDF segment, then the all-files segment.
            return topFilter.Yield().Concat(SplitFilter(allFilters).Except(topFilter.Yield())).Into(CreateFilter);
        }

        private static IEnumerable<PathFilter> SplitFilter(PathFilter filter)
        {
            return EnumHelper.GetFlags(filter).Cast<PathFilter>();
        }

        private static string CreateFilter(IEnumerable<PathFilter> filters)
        {
            // Joining the segments with a bar yields alternating description and pattern fields,
            // which is the layout a dialog Filter property expects.
            return string.Join("|", filters.Select(f => Filters[f]));
        }
    }
}
