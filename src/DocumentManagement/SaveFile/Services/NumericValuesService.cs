/*
 * Decides whether saving a template should wipe its numeric tag values and, if so, wipes them.
 * ShouldClearNumericValues asks the user only when the document is a template holding at least one
 * numeric tag anchor. ClearNumericValues replaces each numeric anchor's value with a default taken
 * from a placeholder object and resets its rounding adjustment. It then raises one event listing
 * the ids of every anchor it touched. An anchor counts as numeric when the validation service maps
 * its data type name to DataType.Numeric.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using Common.Events;
using Common.Extensions;
using DocumentManagement.Properties;
using EnsureThat;
using Data;
using Data.Enums;
using Services;
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Contracts.Validation;
using static System.Windows.MessageBoxResult;

namespace DocumentManagement.SaveFile.Services
{
    internal sealed class NumericValuesService : INumericValuesService
    {
        #region Fields

        private readonly IPlaceholderObjectCreationService _placeholderObjectCreationService;
        private readonly IValidationService _validationService;
        private readonly IMessageService _messageService;

        #endregion

        #region Constructors

        public NumericValuesService(IPlaceholderObjectCreationService placeholderObjectCreationService, IValidationService validationService, IMessageService messageService)
        {
            Ensure.That(placeholderObjectCreationService, nameof(placeholderObjectCreationService)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _placeholderObjectCreationService = placeholderObjectCreationService;
            _validationService = validationService;
            _messageService = messageService;
        }

        #endregion

        #region Methods
        
        public bool ShouldClearNumericValues(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // The checks short-circuit, so the question dialog is shown only for templates with
            // numeric anchors; any answer other than Yes returns false.
            return IsTemplate(document)
                && HasNumericValues(document)
                && _messageService.ShowQuestion(
                    Resources.SaveFileCommandClearAllNumericData,
                    Resources.SaveFileCommandClearAllNumericDataCaption) == Yes;
        }

        public void ClearNumericValues(IRatDocument document)
        {
            Ensure.That(document, nameof(document)).IsNotNull();

            // Materialised once, so the anchors cleared here are exactly the ones whose ids go
            // into the update event.
            var numericTagAnchors = GetNumericTagAnchors(document);
            // Lives only for this call and holds one placeholder per type name: three anchors of
            // types A, A and B build two placeholder objects.
            var placeholderObjectCache = new Dictionary<string, IGenericDataObject>();

            foreach (var tagAnchor in numericTagAnchors)
            {
                var placeholderDataObject = GetCachedDataServiceObject(
                    document, tagAnchor.Data.Type, tagAnchor.Data.TaggingContext, placeholderObjectCache);

                ClearDataObjectValue(tagAnchor, placeholderDataObject);
            }

            RaiseUpdateInlineTagsRequested(numericTagAnchors);
        }
        
        private static bool IsTemplate(IRatDocument document)
        {
            return document.Type == DocumentType.Template;
        }

        private bool HasNumericValues(IRatDocument document)
        {
            return GetNumericTagAnchors(document).Any();
        }

        private IReadOnlyCollection<ITagAnchor> GetNumericTagAnchors(IRatDocument document)
        {
            return document
                .TagAnchors
                .Items
                .Where(IsNumericAnchor)
                .ToReadOnly();
        }

        private bool IsNumericAnchor(ITagAnchor anchor)
        {
            return _validationService.GetTagDataType(anchor.Data.Type) == DataType.Numeric;
        }

        /// <summary>
        /// The cache key is the type name alone, so a later anchor of the same type reuses the
        /// placeholder built with the first anchor's tagging context. The document's FormatCulture
        /// must be a culture name that CultureInfo accepts, or the constructor throws.
        /// </summary>
        private IGenericDataObject GetCachedDataServiceObject(
            IRatDocument document, string xbrlTypeName, TaggingContext taggingContext, IDictionary<string, IGenericDataObject> placeholderObjectCache)
        {
            if (placeholderObjectCache.Keys.Contains(xbrlTypeName))
            {
                return placeholderObjectCache[xbrlTypeName];
            }

            var placeholderDataObject = _placeholderObjectCreationService.GetPlaceholderObjectWithDefaultValue(
                new PlaceholderObjectContext(
                    xbrlTypeName,
                    null,
                    new CultureInfo(document.FormatCulture),
                    taggingContext,
                    document.AuthorSettings.DateCustomFormat.OrValue(string.Empty),
                    string.Empty,
                    document.IsDPMDocument)
            );

            placeholderObjectCache[xbrlTypeName] = placeholderDataObject;

            return placeholderDataObject;
        }

        /// <summary>
        /// Only Value and RoundingAdjustment are written here; the rest of the anchor's data is
        /// left as it was.
        /// </summary>
        private static void ClearDataObjectValue(ITagAnchor tagAnchor, IGenericDataObject placeHolderDataObject)
        {
            tagAnchor.Data.Value = placeHolderDataObject.Value;
            tagAnchor.Data.RoundingAdjustment = 0;
        }
        
        /// <summary>
        /// Raises one UpdateInlineTagsRequestedEvent for all given anchors; with no numeric anchors
        /// it still raises the event, with an empty id list.
        /// </summary>
        private static void RaiseUpdateInlineTagsRequested(IEnumerable<ITagAnchor> tagAnchors)
        {
            var tagAnchorIds = tagAnchors
                .Select(ta => ta.Id)
                .ToReadOnly();

            var @event = new UpdateInlineTagsRequestedEvent(tagAnchorIds);
            DomainEvents.Raise(@event);
        }

        #endregion
    }
}
