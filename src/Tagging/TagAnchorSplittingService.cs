/*
 * Splits every tag anchor whose tags have more than one XBRL type into separate anchors, one for
 * each type. The original anchor is removed. Each new anchor is a clone with a fresh GUID id, and
 * it holds clones of only that type's tags. Those tag clones point back to the new anchor through
 * AnchorRef. Removals and additions are collected during the loop and applied afterwards, and then
 * both the tag and anchor collections are saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts.Validation;
using Tagging.Contracts;

namespace Tagging
{
    internal sealed partial class TagAnchorSplittingService : ITagAnchorSplittingService
    {
        private readonly IValidationService _validationService;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;
        private readonly ITagAnchorFactory _tagAnchorFactory;
        private readonly IXbrlTagFactory _xbrlTagFactory;

        public TagAnchorSplittingService(IValidationService validationService,
            IGenericDataObjectFactory genericDataObjectFactory,
            ITagAnchorFactory tagAnchorFactory,
            IXbrlTagFactory xbrlTagFactory)
        {
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();
            Ensure.That(tagAnchorFactory, "tagAnchorFactory").IsNotNull();
            Ensure.That(xbrlTagFactory, "xbrlTagFactory").IsNotNull();

            _validationService = validationService;
            _genericDataObjectFactory = genericDataObjectFactory;
            _tagAnchorFactory = tagAnchorFactory;
            _xbrlTagFactory = xbrlTagFactory;
        }

        /// <summary>
        /// Changes go into two local lists and are only applied after the loop, so
        /// document.TagAnchors is not changed while it is being enumerated. For example, an anchor
        /// with tags of types A, A and B becomes two anchors: one holding clones of both A tags and
        /// one holding a clone of the B tag.
        /// </summary>
        public void SplitTagAnchorsAssociatedWithTagsHavingDifferentTypes(IRatDocument document)
        {
            var newTagAnchors = new List<ITagAnchor>();
            var tagAnchorsToRemove = new List<ITagAnchor>();

            foreach (var tagAnchor in document.TagAnchors.Items)
            {
                var tagGroups = GetTagGroupsByXbrlType(tagAnchor, document);

                // An anchor with no tags, or whose tags all share one type, is left untouched.
                if (tagGroups.Count <= 1)
                {
                    continue;
                }

                tagAnchorsToRemove.Add(tagAnchor);

                foreach (var group in tagGroups.Select(g => g.ToReadOnly()))
                {
                    // The cloned anchor starts with the original's tag ids, so it is cleared
                    // before the group's own tag clones are added.
                    var newTagAnchor = _tagAnchorFactory.Clone(tagAnchor, CreateId());
                    newTagAnchor.Tags.Clear();
                    // All tags in a group share one XbrlType, so the first tag is enough to decide
                    // the anchor's type.
                    UpdateTagAnchorDataObjectXbrlValueIfNeeded(document, newTagAnchor, group.First());
                    ReplaceTagsWithClones(document, newTagAnchor, group);
                    newTagAnchors.Add(newTagAnchor);
                }
            }

            document.TagAnchors.RemoveRange(tagAnchorsToRemove);
            document.TagAnchors.AddRange(newTagAnchors);

            document.XbrlTags.SaveChanges();
            document.TagAnchors.SaveChanges();
        }

        /// <summary>
        /// Each tag id on the anchor is resolved through document.XbrlTags.Find, and the resulting
        /// tags are grouped by their XbrlType.
        /// </summary>
        private static IReadOnlyCollection<IGrouping<string, IXbrlTag>> GetTagGroupsByXbrlType(ITagAnchor tagAnchor, IRatDocument document)
        {
            return tagAnchor.Tags.Select(id => document.XbrlTags.Find(id)).GroupBy(t => t.XbrlType).ToReadOnly();
        }

        private static string CreateId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Only an anchor whose data type differs from the group's type gets a new type and a
        /// recomputed formatted value. A group that matches the original type keeps its existing
        /// value.
        /// </summary>
        private void UpdateTagAnchorDataObjectXbrlValueIfNeeded(IRatDocument document, ITagAnchor tagAnchor, IXbrlTag tag)
        {
            if (tagAnchor.Data.Type == tag.XbrlType)
            {
                return;
            }

            tagAnchor.Data.Type = tag.XbrlType;
            UpdateTagAnchorDataObjectXbrlValue(tagAnchor, tag, document);
        }

        /// <summary>
        /// Each original tag is removed from the document and replaced by a clone with a new id.
        /// The new anchor lists the clone's id, and the clone's AnchorRef names the new anchor.
        /// </summary>
        private void ReplaceTagsWithClones(IRatDocument document, ITagAnchor newTagAnchor, IEnumerable<IXbrlTag> tags)
        {
            foreach (var tag in tags)
            {
                var tagClone = _xbrlTagFactory.Clone(tag, CreateId());
                tagClone.AnchorRef = newTagAnchor.Id;
                newTagAnchor.Tags.Add(tagClone.Id);
                document.XbrlTags.Remove(tag);
                document.XbrlTags.Add(tagClone);
            }
        }

        /// <summary>
        /// The formatted value is recomputed by the validation service from the anchor's data, the
        /// tag's element name and the document's DPM flag.
        /// </summary>
        private void UpdateTagAnchorDataObjectXbrlValue(ITagAnchor newTagAnchor, IXbrlTag tag, IRatDocument document)
        {
            newTagAnchor.Data.FormattedXbrlValue = _validationService.GetFormattedValue(newTagAnchor.Data,
                                                                                             (string)null,
                                                                                             true,
                                                                                             tag.ElementName,
                                                                                             document.IsDPMDocument,
                                                                                             newTagAnchor);
        }
    }
}
