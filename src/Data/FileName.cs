/*
 * Holds a file-name pattern for one document export type and fills its {parameter} placeholders
 * from a dictionary of values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Constants;
using Common.Extensions;
using Common.Helpers;
using EnsureThat;
using MoreLinq;

namespace Data
{
    public sealed class FileName
    {
        /// <summary>
        /// Matches {name} with no braces inside and not wrapped by another brace, so doubled braces
        /// such as {{x}} are not parameters.
        /// </summary>
        private static readonly Regex ParameterRegex = new Regex(@"(?<!\{)\{(?<parameterName>[^{}]+)\}(?!\})", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public FileName(string type, string pattern)
        {
            Ensure.That(type, nameof(type)).IsNotNullOrWhiteSpace();
            Ensure.That(pattern, nameof(pattern)).IsNotNullOrWhiteSpace();

            ExportType = EnumHelper.ToEnum<DocumentExportType>(type);
            Pattern = pattern;
            ParameterNames = ParameterRegex.Matches(pattern).ToEnumerable("parameterName").ToReadOnly();
        }

        public DocumentExportType ExportType { get; }

        public string Pattern { get; }

        public IReadOnlyCollection<string> ParameterNames { get; }

        public string GetFileName(IReadOnlyDictionary<string, string> parameterValuesByName)
        {
            // Each placeholder is replaced in turn; e.g. "{Name}_{Lang}" with Name=Report and
            // Lang=en gives "Report_en". A missing value throws KeyNotFoundException.
            return ParameterNames.Aggregate(
                Pattern,
                (res, pn) => res.Replace("{" + pn + "}", parameterValuesByName[pn]));
        }
    }
}
