/*
 * Immutable set of export options and validation status for an XBRL document, built through one
 * constructor whose arguments all have defaults. A null envelope option or parameter map is
 * replaced with None or an empty dictionary, so those two properties are never null, while
 * Authority may remain null.
 */
using Data;

using SuccincT.Options;

using System.Collections.Generic;

namespace Validation.Contracts.Models
{
    public sealed class XbrlDocumentValidationResult
    {
        public XbrlDocumentValidationResult(
            bool shouldCompressToZip = false,
            TaxonomySelectorItem authority = null,
            Option<XmlEnvelope> xmlEnvelope = null,
            bool isConfirmed = false,
            bool isValidationSuccess = false,
            bool isXbrlElementNamesSelected = false,
            bool shouldUsePagedExport = false,
            bool shouldUseCurrentScreenResolution = false,
            bool shouldCalculateHashes = false,
            IReadOnlyDictionary<string, string> parameterValuesByName = null)
        {
            ShouldCompressToZip = shouldCompressToZip;
            Authority = authority;
            // The parameter has to default to null because an Option value cannot be a
            // compile-time default; replacing it with None here lets readers test the option
            // directly without a null check.
            XmlEnvelope = xmlEnvelope ?? Option<XmlEnvelope>.None();
            IsConfirmed = isConfirmed;
            IsValidationSuccess = isValidationSuccess;
            IsXbrlElementNamesSelected = isXbrlElementNamesSelected;
            ShouldUsePagedExport = shouldUsePagedExport;
            ShouldUseCurrentScreenResolution = shouldUseCurrentScreenResolution;
            ShouldCalculateHashes = shouldCalculateHashes;
            // An empty dictionary replaces null, so lookups on ParameterValuesByName need no null
            // guard.
            ParameterValuesByName = parameterValuesByName ?? new Dictionary<string, string>();
        }

        public bool ShouldCompressToZip { get; }
        public TaxonomySelectorItem Authority { get; }
        public Option<XmlEnvelope> XmlEnvelope { get; }
        public bool IsConfirmed { get; }
        public bool IsValidationSuccess { get; }
        public bool IsXbrlElementNamesSelected { get; }
        public bool ShouldUsePagedExport { get; }
        public bool ShouldUseCurrentScreenResolution { get; }
        public bool ShouldCalculateHashes { get; }
        public IReadOnlyDictionary<string, string> ParameterValuesByName { get; }
    }
}
