using System;
using System.Globalization;
using System.Linq;

using Data;
using Data.Enums;

using EnsureThat;

using Services.Contracts;
using Services.Contracts.Validation;

namespace Services
{
    /// <summary>
    /// Reads an anchor's value through its first tag's taxonomy type, with the tag's sign
    /// convention and rounding adjustment applied and, when asked, the destination scale. An
    /// anchor without a tag gives its stored value as it is.
    /// </summary>
    internal sealed class AnchorValuesService : IAnchorValuesService
    {
        private readonly IValidationService _validationService;

        public AnchorValuesService(IValidationService validationService)
        {
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _validationService = validationService;
        }

        public string GetAnchorValue(string anchorId, IRatDocument document)
        {
            return GetAnchorValue(document.TagAnchors.Find(anchorId), document, true);
        }

        public string GetAnchorValue(ITagAnchor anchor, IRatDocument document, bool shouldUseScaledValue)
        {
            Ensure.That(anchor, nameof(anchor)).IsNotNull();
            Ensure.That(document, nameof(document)).IsNotNull();

            var tagName = anchor.Tags.FirstOrDefault();
            if (tagName == null)
            {
                return anchor.Data?.Value ?? string.Empty;
            }

            var tag = document.XbrlTags.Find(tagName);
            var value = _validationService.GetXbrlActualValue(anchor.Data, tag.TaxonomyId, tag.UseReversedSignageConvention, true, shouldUseScaledValue);

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An anchor counts as reported when it is in the document and holds a value.
        /// </summary>
        public bool IsReportedAnchor(string anchorId, IRatDocument document)
        {
            var anchor = document.TagAnchors.TryFind(anchorId);

            return !string.IsNullOrEmpty(anchor?.Data?.Value);
        }

        /// <summary>
        /// Numbers default to zero, every other type to an empty value.
        /// </summary>
        public string GetDefaultValueForType(DataType dataType, string xbrlDataType)
        {
            return dataType == DataType.Numeric ? "0" : string.Empty;
        }
    }
}
