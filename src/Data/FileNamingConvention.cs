/*
 * Maps each export type to its file name pattern and each parameter name to its parameter; both
 * maps are built once in the constructor and never change. Unknown export types give None, while
 * unknown parameter names throw. The parameter queries gather the parameter names used by the
 * patterns of the given export types, drop repeats, look each one up in the parameter map and, for
 * the public query, leave out automatic parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Extensions;
using EnsureThat;
using JetBrains.Annotations;
using SuccincT.Options;

namespace Data
{
    public sealed class FileNamingConvention
    {
        [NotNull]
        private readonly IDictionary<DocumentExportType, FileName> _fileNamesByExportType;

        [NotNull]
        private readonly IDictionary<string, ParameterBase> _parametersByName;

        public FileNamingConvention([NotNull] IEnumerable<FileName> fileNames, [NotNull] IEnumerable<ParameterBase> parameters)
        {
            Ensure.That(fileNames, nameof(fileNames)).IsNotNull();
            Ensure.That(parameters, nameof(parameters)).IsNotNull();

            // ToDictionary throws on a duplicate export type or a duplicate parameter name.
            _fileNamesByExportType = fileNames.ToDictionary(fn => fn.ExportType);
            _parametersByName = parameters.ToDictionary(p => p.Name);
        }

        /// <summary>
        /// Returns None when no pattern was registered for the export type; otherwise the pattern
        /// is converted implicitly to Some.
        /// </summary>
        public Option<FileName> TryGetFileName(DocumentExportType exportType)
        {
            if (!_fileNamesByExportType.TryGetValue(exportType, out var fileName))
            {
                return Option<FileName>.None();
            }

            return fileName;
        }

        public ParameterBase GetParameter(string parameterName)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that was not
            // registered.
            return _parametersByName[parameterName];
        }

        public IReadOnlyCollection<ParameterBase> GetNonAutomaticParametersForInlineXbrl()
        {
            // Parameters from both XBRL and inline XBRL patterns, merged without repeats.
            return GetNonAutomaticParameters(DocumentExportType.Package, DocumentExportType.XHtml);
        }

        /// <summary>
        /// Order follows the export types and then each pattern's names, and Distinct keeps first
        /// occurrences. For example, Package using A and B plus XHtml using B and C gives A, B, C
        /// before automatic parameters are removed.
        /// </summary>
        public IReadOnlyCollection<ParameterBase> GetNonAutomaticParameters(params DocumentExportType[] exportTypes)
        {
            return GetParameters(exportTypes)
                .Where(p => !(p is AutomaticParameter))
                .ToReadOnly();
        }

        private IEnumerable<ParameterBase> GetParameters(params DocumentExportType[] exportTypes)
        {
            // Export types with no pattern are skipped. A parameter name used in a pattern but not
            // registered throws KeyNotFoundException.
            return exportTypes
                .Select(et => _fileNamesByExportType.TryGetValue(et, out var fn) ? fn : null)
                .Where(fn => fn != null)
                .SelectMany(fn => fn.ParameterNames)
                .Distinct()
                .Select(pn => _parametersByName[pn])
                .ToReadOnly();
        }
    }
}
