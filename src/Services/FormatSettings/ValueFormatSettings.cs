/*
 * Holds one value's format settings, a transformation rule and a significant-decimals count, and
 * tells the base class when they change. Instances come from ValueFormatSettingsFactory, which
 * passes itself in, so Clone goes back through the factory's Create plus InjectFrom. Setters route
 * through SetValue so the base class sees every assignment. When a change is recorded,
 * UpdateTimeStamp marks the current document's current segment as updated through the segment
 * hierarchy service.
 */
using System;
using EnsureThat;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using DocumentSegments.Contracts;
using DocumentSegments.Contracts.CommandsAndQueries;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Versioning;

namespace Services.FormatSettings {
    internal sealed class ValueFormatSettings : VersionableChangeTrackingViewModelBase, IValueFormatSettings {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IRaSegmentHierarchyService _segmentHierarchyService;
        private readonly IValueFormatSettingsFactory _valueFormatSettingsFactory;

        /// <summary>
        /// The base receives the negation of IsDpmDocument as its flag; currentDocumentService is
        /// dereferenced here, before any check on it.
        /// </summary>
        public ValueFormatSettings(
            ICurrentDocumentService currentDocumentService,
            IPropertyChangeTracker<ValueFormatSettings> valueFormatSettingsPropertyChangeTracker,
            IRaSegmentHierarchyService segmentHierarchyService,
            IValueFormatSettingsFactory valueFormatSettingsFactory)
            : base(currentDocumentService, valueFormatSettingsPropertyChangeTracker, !currentDocumentService.IsDpmDocument) {
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(valueFormatSettingsFactory, nameof(valueFormatSettingsFactory)).IsNotNull();

            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
            _valueFormatSettingsFactory = valueFormatSettingsFactory;
        }

        public IXbrlTransformationRule TransformationRule {
            get { return _transformationRule; }
            set { SetValue(ref _transformationRule, value); }
        }

        public uint SignificantDecimals {
            get { return _significantDecimals; }
            set { SetValue(ref _significantDecimals, value); }
        }

        /// <summary>
        /// Copies another instance's values into this one; the rule is cloned rather than shared,
        /// and a null rule stays null through the null-conditional.
        /// </summary>
        public void InjectFrom(IValueFormatSettings valueFormatSettings) {
            TransformationRule = (IXbrlTransformationRule) ((ICloneable) valueFormatSettings.TransformationRule)?.Clone();
            SignificantDecimals = valueFormatSettings.SignificantDecimals;

            // For DPM documents change tracking is not started here; for all others it starts only
            // after both values are in place.
            if (_currentDocumentService.IsDpmDocument) {
                return;
            }

            StartChangeTracking();
        }

        public object Clone()
            => _valueFormatSettingsFactory.Clone(this);

        /// <summary>
        /// Sends a timestamp command for the current document's current segment, so both
        /// CurrentDocument and CurrentSegment must be set when a change is recorded.
        /// </summary>
        protected override void UpdateTimeStamp() =>
            _segmentHierarchyService.Execute(new UpdateSegmentItemTimeStampCommand(_currentDocumentService.CurrentDocument.Id, _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId));

        private IXbrlTransformationRule _transformationRule;
        private uint _significantDecimals;
    }
}
