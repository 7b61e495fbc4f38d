/*
 * Applies an optional currency unit, source scale and destination scale to a document's tags and
 * tag anchors, with each change passed as an Option. The two single-scale methods funnel into
 * UpdateDataObjectSettings, which resolves the currency to a unit. It then walks the table
 * references in a fixed-format document (IsDPMDocument set) or every anchor in a free-format one.
 * Afterwards it saves the tag store once and raises an event that lists every anchor id, so inline
 * tags can be refreshed. Monetary tags are chosen by asking the validation service for each tag's
 * numeric type.
 */
namespace Tagging.Scales.FixedFormat
{
    using System.Collections.Generic;
    using System.Linq;

    using Contracts.Scales;
    using Common;
    using Common.Events;
    using Common.Extensions;

    using Data;
    using Data.Interfaces;

    using EnsureThat;

    using Services;
    using Services.Contracts.Events;
    using Services.Contracts.Validation;

    using SuccincT.Functional;
    using SuccincT.Options;

    using TaxonomyData;

    internal sealed class MonetaryDataObjectSettingsUpdater : IMonetaryDataObjectSettingsUpdater
    {
        /// <summary>
        /// Used only to classify tags by numeric type when the monetary tags are filtered.
        /// </summary>
        private readonly IValidationService _validationService;

        public MonetaryDataObjectSettingsUpdater(IValidationService validationService)
        {
            Ensure.That(validationService, "validationService").IsNotNull();

            this._validationService = validationService;
        }

        /// <summary>
        /// Changes only the source scale: currency and destination are None, so units and
        /// destination scales stay as they are.
        /// </summary>
        public void UpdateSourceScale(IRatDocument document, IScale sourceScale)
        {
            this.UpdateDataObjectSettings(
                document,
                Option<string>.None(),
                Option<IScale>.Some(sourceScale),
                Option<IScale>.None());
        }

        /// <summary>
        /// Counterpart of UpdateSourceScale for the destination scale; it still saves the store and
        /// raises the refresh event.
        /// </summary>
        public void UpdateDestinationScale(IRatDocument document, IScale destinationScale)
        {
            this.UpdateDataObjectSettings(
                document,
                Option<string>.None(),
                Option<IScale>.None(),
                Option<IScale>.Some(destinationScale));
        }

        /// <summary>
        /// Each None argument leaves that setting untouched, so passing None for all three changes
        /// nothing but still saves the store and raises the event.
        /// </summary>
        public void UpdateDataObjectSettings(
            IRatDocument document,
            Option<string> currency,
            Option<IScale> sourceScale,
            Option<IScale> destinationScale)
        {
            var currencyUnit = TryFindCurrencyUnit(document, currency);

            // The fixed-format path reaches anchors only through monetary tags of referenced
            // tables, while the free-format path visits every anchor.
            if (document.IsDPMDocument)
            {
                this.UpdateDataObjectSettingsInFixedFormatDocument(
                    document,
                    currencyUnit,
                    sourceScale,
                    destinationScale);
            }
            else
            {
                UpdateDataObjectSettingsInFreeFormatDocument(
                    document,
                    currencyUnit,
                    sourceScale,
                    destinationScale);
            }

            // Saving runs once, after every tag and anchor has been updated.
            document.XbrlTags.SaveChanges();

            // The event carries every anchor id in the document, not only the ones that changed.
            DomainEvents.Raise(new UpdateInlineTagsRequestedEvent(document.TagAnchors.GetAllAnchorIds()));
        }

        /// <summary>
        /// Matches a unit whose numerator is a currency measure equal to the given code and that is
        /// not a division, so a ratio unit with that currency as numerator is skipped; a None
        /// currency yields no unit.
        /// </summary>
        private static Option<XbrlUnit> TryFindCurrencyUnit(IRatDocument document, Option<string> currency)
        {
            return currency.FastMap(
                cu =>
                    document.Units.TryFirst(
                        u =>
                        u.Numerator.Type == MeasureType.Currency && u.Numerator.Value == cu
                        && u.IsDivide == false));
        }

        private void UpdateDataObjectSettingsInFixedFormatDocument(
            IRatDocument document,
            Option<XbrlUnit> currencyUnit,
            Option<IScale> sourceScale,
            Option<IScale> destinationScale)
        {
            // Tags are gathered per table, so only tags that belong to a referenced table are
            // visited.
            foreach (var tableReference in document.TableReferences.GetAllTableReferences())
            {
                var tableTagsCollection = document.XbrlTags.GetTagsByTableId(tableReference.ReferenceId);

                foreach (var tag in this.GetMonetaryTags(tableTagsCollection))
                {
                    // The anchor is looked up per tag, so an anchor shared by several monetary
                    // tags has its scales set once for each tag.
                    var tagAnchor = document.TagAnchors.Find(tag.AnchorRef);

                    UpdateTagUnitIfNeeded(document, tagAnchor, tag, currencyUnit);

                    // In fixed-format documents, Calculation anchors keep their source scale,
                    // while the destination scale below is still applied.
                    if (tagAnchor.Data.AdaptorType != InternalDataAdaptorTypes.Calculation)
                    {
                        sourceScale.MatchExec(ss => tagAnchor.Data.SourceScale = ss);
                    }

                    destinationScale.MatchExec(ds => tagAnchor.Data.DestinationScale = ds);
                }
            }
        }

        private void UpdateDataObjectSettingsInFreeFormatDocument(
            IRatDocument document,
            Option<XbrlUnit> currencyUnit,
            Option<IScale> sourceScale,
            Option<IScale> destinationScale)
        {
            foreach (var tagAnchor in document.TagAnchors.Items)
            {
                // Into passes the anchor's tag sequence to GetMonetaryTags, so only monetary tags
                // receive the new unit.
                foreach (var tag in document.XbrlTags.GetTagsByAnchorRef(tagAnchor.Id).Into(this.GetMonetaryTags))
                {
                    UpdateTagUnitIfNeeded(document, tagAnchor, tag, currencyUnit);
                }

                // Unlike the fixed-format path, scales here go to every anchor, monetary or not,
                // and the source scale is skipped for any internal adaptor type, not only
                // Calculation.
                if (!InternalDataAdaptorTypes.Contains(tagAnchor.Data.AdaptorType))
                {
                    sourceScale.MatchExec(ss => tagAnchor.Data.SourceScale = ss);
                }

                destinationScale.MatchExec(ds => tagAnchor.Data.DestinationScale = ds);
            }
        }

        /// <summary>
        /// Keeps three places in step (the tag's unit id, its unit object and the anchor's tagging
        /// context unit id), then writes the tag back to the store; it does nothing when the unit
        /// is None.
        /// </summary>
        private static void UpdateTagUnitIfNeeded(
            IRatDocument document,
            ITagAnchor tagAnchor,
            IXbrlTag tag,
            Option<XbrlUnit> unit)
        {
            unit.MatchExec(
                u =>
                    {
                        tag.UnitRef = u.Id;
                        tag.UnitReference = u;

                        tagAnchor.Data.TaggingContext.UnitId = u.Id;

                        document.XbrlTags.Update(tag);
                    });
        }

        /// <summary>
        /// The filter is lazy: the validation service is called once per tag as the sequence is
        /// enumerated.
        /// </summary>
        private IEnumerable<IXbrlTag> GetMonetaryTags(IEnumerable<IXbrlTag> tags)
        {
            return tags.Where(
                t => this._validationService.GetNumericType(t.XbrlTypeName, t.TaxonomyId) == NumericTypeEnum.Monetary);
        }
    }
}
