/*
 * Builds ValueFormatSettings instances, either empty, cloned from another instance, or read from
 * XML attributes. Every instance shares this factory's document service and change tracker and
 * gets the factory itself, so its Clone calls back into Clone here. Reading takes significant
 * decimals straight from an attribute and resolves the rule name against the rules available for
 * the given culture and custom date format. The segment hierarchy service is obtained lazily
 * through a delegate, resolved on first use and reused for every later instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml;
using EnsureThat;

using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;

using Data;
using Data.Interfaces;

using DocumentSegments.Contracts;

using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;

namespace Services.FormatSettings {
    internal sealed class ValueFormatSettingsFactory : IValueFormatSettingsFactory {
        public ValueFormatSettingsFactory(
            ICurrentDocumentService currentDocumentService,
            IPropertyChangeTracker<ValueFormatSettings> valueFormatSettingsPropertyChangeTracker,
            Func<IRaSegmentHierarchyService> segmentHierarchyServiceFactory) {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(valueFormatSettingsPropertyChangeTracker, nameof(valueFormatSettingsPropertyChangeTracker)).IsNotNull();
            Ensure.That(segmentHierarchyServiceFactory, nameof(segmentHierarchyServiceFactory)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _valueFormatSettingsPropertyChangeTracker = valueFormatSettingsPropertyChangeTracker;
            _segmentHierarchyServiceFactory = segmentHierarchyServiceFactory;
        }

        public IValueFormatSettings Create()
            => new ValueFormatSettings(_currentDocumentService, _valueFormatSettingsPropertyChangeTracker, SegmentHierarchyService, this);

        /// <summary>
        /// Rule candidates are rebuilt on each call from culture and customDateFormat, so the same
        /// attribute can resolve to different rules under different cultures.
        /// </summary>
        public IValueFormatSettings ReadValueFormatSettings(XmlTextReader xmlReader, string culture, string customDateFormat) {
            var valueFormatSettings = Create();

            // significant decimals
            valueFormatSettings.SignificantDecimals = xmlReader.GetAttributeUintValue("significantDecimals");

            // xbrl transformation rule
            var availableTransformationRules = GetTransformationRules(culture, customDateFormat);
            string transformationRuleName = xmlReader.GetAttributeValue("transformationRule");

            // If no candidate's name matches the attribute, the rule is left null.
            valueFormatSettings.TransformationRule = FindRuleByName(availableTransformationRules, transformationRuleName);

            return valueFormatSettings;
        }

        /// <summary>
        /// Builds a fresh instance and copies into it, so the clone gets its own change-tracking
        /// start and a cloned rule.
        /// </summary>
        public IValueFormatSettings Clone(IValueFormatSettings valueFormatSettings) {
            var clonedFormatSettings = Create();
            clonedFormatSettings.InjectFrom(valueFormatSettings);

            return clonedFormatSettings;
        }

        /// <summary>
        /// Matches when the attribute value contains the rule name, ignoring case; for example
        /// "prefix:RuleA" matches a rule named "RuleA". Candidates are checked in list order and
        /// the first hit wins, so a shorter name contained in a longer one can shadow it.
        /// </summary>
        private static IXbrlTransformationRule FindRuleByName(IEnumerable<IXbrlTransformationRule> rules, string searchRuleName) =>
            rules.FirstOrDefault(r => searchRuleName.ContainsOrdinalIgnoreCase(r.Name));

        /// <summary>
        /// new CultureInfo throws for an unrecognised culture name, so reading fails before any
        /// rule lookup.
        /// </summary>
        private static IEnumerable<IXbrlTransformationRule> GetTransformationRules(string culture, string customDateFormat) => XbrlTransformationRule.GetXbrlTransformationRules(new CultureInfo(culture), customDateFormat);

        /// <summary>
        /// Calls the delegate only while the cached value is null; after the first Create the same
        /// service is reused.
        /// </summary>
        private IRaSegmentHierarchyService SegmentHierarchyService => _segmentHierarchyService ?? (_segmentHierarchyService = _segmentHierarchyServiceFactory());

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IPropertyChangeTracker<ValueFormatSettings> _valueFormatSettingsPropertyChangeTracker;
        private readonly Func<IRaSegmentHierarchyService> _segmentHierarchyServiceFactory;
        private IRaSegmentHierarchyService _segmentHierarchyService;
    }
}
