/*
 * Creates new XBRL tags and copies existing ones. Create builds a tag bound to the shared property
 * change tracker and starts tracking only for documents that are not fixed format. The Clone
 * overloads narrow to the three-argument form, which keeps the original id and anchor unless
 * others are given. That form creates a fresh tag and copies the source's properties onto it,
 * cloning the data object, entity, period, unit and the scenario and segment lists rather than
 * sharing them.
 */
using System;
using System.Linq;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Interfaces;
using EnsureThat;

namespace Tagging
{
    internal sealed class XbrlTagFactory : IXbrlTagFactory
    {
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly IPropertyChangeTracker<XbrlTagData> _propertyChangeTracker;

        public XbrlTagFactory(IGenericDataObjectFactory genericDataObjectFactory, IPropertyChangeTracker<XbrlTagData> propertyChangeTracker)
        {
            Ensure.That(genericDataObjectFactory, nameof(genericDataObjectFactory)).IsNotNull();
            Ensure.That(propertyChangeTracker, nameof(propertyChangeTracker)).IsNotNull();

            _genericDataObjectFactory = genericDataObjectFactory;
            _propertyChangeTracker = propertyChangeTracker;
        }

        public IXbrlTag Create(string tagId, bool isFixedFormatDocument)
        {
            var xbrlTag = new XbrlTagData(tagId, _propertyChangeTracker);
            if (!isFixedFormatDocument)
            {
                xbrlTag.StartChangeTracking();
            }

            return xbrlTag;
        }

        public IXbrlTag Clone(IXbrlTag tag)
        {
            return Clone(tag, tag.Id);
        }

        public IXbrlTag Clone(IXbrlTag tag, string newId)
        {
            return Clone(tag, newId, tag.AnchorRef);
        }

        public IXbrlTag Clone(IXbrlTag tag, string newId, string anchorId)
        {
            Ensure.That(tag, nameof(tag)).IsNotNull();
            Ensure.That(newId, nameof(newId)).IsNotNullOrWhiteSpace();

            // The fixed-format flag is not stored on the tag, so it is inferred: a tag with an
            // empty document segment id is treated as coming from a fixed format document, and its
            // copy is created without change tracking.
            var isFixedFormatDocument = tag.DocumentSegmentId == Guid.Empty;
            var result = Create(newId, isFixedFormatDocument);

            result.LabelRole = tag.LabelRole;
            result.AnchorRef = anchorId;
            result.BlockTagType = tag.BlockTagType;
            result.CanUseReversedSignageConvention = tag.CanUseReversedSignageConvention;
            result.ContextRef = tag.ContextRef;
            // Attributes are appended to the new tag's own collection rather than replacing it.
            result.CustomAttributes.AddRange(tag.CustomAttributes);
            result.IsOverridden = tag.IsOverridden;

            // A null data object stays null; otherwise the generic factory produces the copy.
            result.Data = tag.Data == null ? null : _genericDataObjectFactory.Clone(tag.Data);

            result.DataType = tag.DataType;
            result.ElementName = tag.ElementName;
            result.CoreSectionNodeId = tag.CoreSectionNodeId;
            result.ExtensionSectionNodeId = tag.ExtensionSectionNodeId;
            result.EntityRef = tag.EntityRef;
            // The null-conditional keeps a missing entity, period or unit as null in the copy
            // instead of throwing.
            result.EntityReference = (XbrlEntity)tag.EntityReference?.Clone();
            result.DocumentSegmentId = tag.DocumentSegmentId;
            result.IsHidden = tag.IsHidden;
            result.IsNegativeValue = tag.IsNegativeValue;
            result.PeriodRef = tag.PeriodRef;
            result.PeriodReference = (XbrlPeriod)tag.PeriodReference?.Clone();
            result.PeriodType = tag.PeriodType;
            result.Precision = tag.Precision;
            // The scenario and segment lists are rebuilt with ToList, so adding or removing
            // members on the copy leaves the source's lists alone.
            result.ScenarioContent = tag.ScenarioContent.Clone().ToList();
            result.SegmentContent = tag.SegmentContent.Clone().ToList();
            result.TaxonomySchemaName = tag.TaxonomySchemaName;
            result.TaxonomySchemaReference = tag.TaxonomySchemaReference;
            result.TupleOrder = tag.TupleOrder;
            result.TupleRef = tag.TupleRef;
            result.FootnoteId = tag.FootnoteId;
            result.UnitRef = tag.UnitRef;
            result.UnitReference = (XbrlUnit)tag.UnitReference?.Clone();
            result.UseReversedSignageConvention = tag.UseReversedSignageConvention;
            result.XbrlId = tag.XbrlId;
            result.XbrlTypeName = tag.XbrlTypeName;
            result.TaxonomyId = tag.TaxonomyId;
            result.TableReferenceId = tag.TableReferenceId;

            return result;
        }
    }
}
