/*
 * Gives a tag a data object taken from its tag anchor. If the tag's XBRL type equals the type of
 * the anchor's data, the tag receives the anchor's data object itself. Otherwise a clone of that
 * data is made with the tag's type, and its formatted XBRL value is recomputed by the validation
 * service for the tag's taxonomy, element and document.
 */
using System;
using Data;
using Data.Interfaces;
using EnsureThat;
using Unity;
using Services.Contracts.Validation;

namespace Services.Export
{
    internal sealed class TagDataObjectUpdateService : ITagDataObjectUpdateService
    {
        private readonly IValidationService _validationService;
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;

        public TagDataObjectUpdateService(IValidationService validationService, IGenericDataObjectFactory genericDataObjectFactory)
        {
            Ensure.That(validationService, "validationService").IsNotNull();
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();

            _validationService = validationService;
            _genericDataObjectFactory = genericDataObjectFactory;
        }

        #region Public Methods

        public void SetTagDataObject(ITagAnchor tagAnchor, IXbrlTag tag, IRatDocument document)
        {
            if (tag.XbrlType != tagAnchor.Data.Type)
            {
                UpdateTagDataObjectXbrlValue(tagAnchor, tag, document);
            }
            else
            {
                // The reference is shared, so any later in-place change to this object is seen
                // through both the anchor and the tag.
                tag.Data = tagAnchor.Data;
            }
        }
        #endregion

        #region Private methods

        // controls that the same value with a different type is saved in the tag data object (nominal, percentage, number)
        private void UpdateTagDataObjectXbrlValue(ITagAnchor tagAnchor, IXbrlTag tag, IRatDocument document)
        {
            // The work is done on a clone so the anchor's own data keeps its original type and
            // formatted value.
            var genericDataObject = _genericDataObjectFactory.Clone(tagAnchor.Data);
            // The export format is cloned separately and cast back to IValueFormatSettings; the
            // null-conditional keeps a null format null.
            genericDataObject.XbrlExportFormat = (IValueFormatSettings) tagAnchor.Data.XbrlExportFormat?.Clone();
            genericDataObject.Type = tag.XbrlType;
            // This must follow the Type assignment, because the formatter receives the clone and
            // formats it under the tag's type rather than the anchor's.
            genericDataObject.FormattedXbrlValue = _validationService.GetFormattedValue(genericDataObject, tag.TaxonomyId, true, tag.ElementName, document.IsDPMDocument, tagAnchor);
            tag.Data = genericDataObject;
        }
        #endregion
    }
}
