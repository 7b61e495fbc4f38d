/*
 * Builds hidden XBRL tags, and optionally anchors for them, from a taxonomy's automatic-include
 * entries so they can be added to an export document. The tag path finds the include's element in
 * the presentation tree and builds a scenario-context tag on the document's default entity, a
 * chosen period and the default currency. It marks the tag hidden, copies the tuple position and
 * attaches a manual data object carrying the include's literal value. Numeric tags then get
 * display settings from the document's format culture and two formatted values from the validation
 * service. The anchor path wraps that tag in an anchor keyed by the tag's own id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Enums;
using Data.Helpers;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Data;
using Services.Contracts.Validation;
using Tagging.Contracts;
using TaxonomyData;

namespace Services.AutomaticIncludes
{
    internal sealed class TagAutomaticIncludesFactory : ITagAutomaticIncludesFactory
    {
        private readonly IXbrlTagBuilderFactory _xbrlTagBuilderFactory;
        private readonly ITagAnchorFactory _tagAnchorFactory;
        private readonly IValidationService _validationService;
        private readonly IDataService _dataService;

        public TagAutomaticIncludesFactory(
            IXbrlTagBuilderFactory xbrlTagBuilderFactory,
            ITagAnchorFactory tagAnchorFactory,
            IValidationService validationService,
            IDataService dataService)
        {
            Ensure.That(xbrlTagBuilderFactory, "xbrlTagBuilderFactory").IsNotNull();
            Ensure.That(tagAnchorFactory, "tagAnchorFactory").IsNotNull();
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(dataService, "dataService").IsNotNull();

            _xbrlTagBuilderFactory = xbrlTagBuilderFactory;
            _tagAnchorFactory = tagAnchorFactory;
            _validationService = validationService;
            _dataService = dataService;
        }

        public (ITagAnchor Anchor, IXbrlTag Tag) CreateTagAnchorWithTagFromAutomaticInclude(
            AutomaticInclude include,
            ApplicationTaxonomy taxonomy,
            IRatDocument exportDocument)
        {
            var tag = CreateTagFromAutomaticInclude(include, taxonomy, exportDocument);
            // The anchor reuses the tag's id as its reference, so each call yields one anchor
            // listing exactly one tag; this must be set before the anchor is created from it.
            tag.AnchorRef = tag.Id;

            var anchor = _tagAnchorFactory.Create(tag.AnchorRef, exportDocument);
            // The anchor's data object comes from the data service, using the tag's adaptor type
            // and data.
            anchor.Data = _dataService.GetDataObject(tag.Data.AdaptorType, tag.Data);
            anchor.Tags.Add(tag.Id);

            return (anchor, tag);
        }

        public IXbrlTag CreateTagFromAutomaticInclude(AutomaticInclude include,
            ApplicationTaxonomy taxonomy,
            IRatDocument exportDocument)
        {
            Ensure.That(include, "include").IsNotNull();
            Ensure.That(taxonomy, "taxonomy").IsNotNull();
            Ensure.That(exportDocument, "exportDocument").IsNotNull();

            // The include's element name is expected to match a node in the presentation tree;
            // that node's type is reused below for the data object.
            var node = TaxonomyNode.SearchTaxonomyNodeTree(taxonomy.Presentation, include.ElementName);
            var xbrlTag = CreateTagFromTaxonomyNode(node, taxonomy, exportDocument, include.UniqueID);
            xbrlTag.IsHidden = true;

            // Raw-value includes are also marked overridden, on top of being hidden.
            if (include.RawValue)
            {
                xbrlTag.IsOverridden = true;
            }

            SetTupleProperties(include, xbrlTag);

            // Data is set to a manual data object holding the include's value string, typed with
            // the node's type; this must come before the numeric step, which reads Data.Value.
            xbrlTag.Data = GetManualDataObject(node.Type, include.Value);
            UpdateValueForMonetaryDataType(xbrlTag, exportDocument, taxonomy);            

            return xbrlTag;
        }

        private IXbrlTag CreateTagFromTaxonomyNode(
            TaxonomyNode node,
            ApplicationTaxonomy taxonomy,
            IRatDocument exportDocument,
            string id)
        {
            // The node's hypercubes go into the scenario, with no domain members selected.
            var hypercubes = taxonomy.TryGetHypercubesForNode(node.Id, null);

            // First throws InvalidOperationException if the document has no default entity. The
            // period is picked from the document's periods by the node's period type and label
            // type within the current-period category.
            return _xbrlTagBuilderFactory.Create(id, exportDocument.IsDPMDocument)
                .SetTaxonomyNode(taxonomy, node)
                .SetSegmentAndScenarioContent(ContextElementType.Scenario, hypercubes, Enumerable.Empty<BaseDomainMemberReference>())
                .SetEntity(exportDocument.Entities.First(e => e.IsDefault))
                .SetPeriod(TaggingHelper.GetPeriodReference(
                    exportDocument.Periods,
                    node.PeriodType, node.LabelType, XbrlPeriod.CurrentPeriodCategoryId))
                .SetUnit(exportDocument.DefaultCurrency)
                .GetTag();
        }

        private static void SetTupleProperties(AutomaticInclude include, IXbrlTag xbrlTag)
        {
            // A null, empty or whitespace tuple reference leaves the tag outside any tuple, and
            // TupleOrder is then ignored.
            if (string.IsNullOrWhiteSpace(include.TupleRef))
            {
                return;
            }

            xbrlTag.TupleRef = include.TupleRef;
            xbrlTag.TupleOrder = include.TupleOrder;
        }

        private IGenericDataObject GetManualDataObject(string type, string value)
        {
            // The manual adaptor is requested by its full type name, with no source object.
            var genericDataObject = _dataService.GetDataObject(null, typeof(ManualDataAdaptor).FullName);
            genericDataObject.Value = value;
            genericDataObject.Type = type;
            return genericDataObject;
        }

        private void UpdateValueForMonetaryDataType(IXbrlTag xbrlTag, IRatDocument exportDocument,
            ApplicationTaxonomy taxonomy)
        {
            // Only numeric tags are formatted; other data types keep just the raw value.
            if (xbrlTag.DataType != DataType.Numeric)
            {
                return;
            }

            xbrlTag.Data.DisplayFormat = GetDisplayFormatValue(xbrlTag, exportDocument);
            // Both formatted values depend on the DisplayFormat set just above; the second call,
            // with true and an empty string, yields the value stored as FormattedXbrlValue.
            xbrlTag.Data.FormattedDisplayValue = _validationService.GetFormattedValue(xbrlTag.Data, taxonomy.UniqueId, exportDocument.IsDPMDocument);
            xbrlTag.Data.FormattedXbrlValue = _validationService.GetFormattedValue(xbrlTag.Data, taxonomy.UniqueId,
                true, string.Empty, exportDocument.IsDPMDocument);
        }

        private IValueFormatSettings GetDisplayFormatValue(IXbrlTag xbrlTag, IRatDocument exportDocument)
        {
            return _dataService.GetValueFormatSettings(
                xbrlTag.DataType,
                GetTransformationRules(exportDocument),
                xbrlTag.Data.Value,
                exportDocument.FormatCulture);
        }

        private IReadOnlyCollection<XbrlTransformationRule> GetTransformationRules(IRatDocument exportDocument)
        {
            // A missing custom date format becomes an empty string. new CultureInfo throws if
            // FormatCulture is not a recognised culture name.
            return XbrlTransformationRule.GetXbrlTransformationRules(new CultureInfo(exportDocument.FormatCulture),
                exportDocument.AuthorSettings.DateCustomFormat
                    .OrValue(string.Empty));
        }
    }
}
