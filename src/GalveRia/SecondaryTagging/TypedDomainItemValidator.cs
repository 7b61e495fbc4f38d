/*
 * Decides whether a typed domain item is acceptable and supplies a message through result. An item
 * without sub-items is checked as a value against its type definition using the document's format
 * culture. An item with sub-items is checked by validating each sub-item recursively and by
 * rejecting it when another item has the same taxonomy, dimension, element name and text. In both
 * cases, when the caller passes existing combination strings, an item whose id is already stored
 * and whose combination is among them is rejected as a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Interfaces;
using Common;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using GalveRia.DpmServices;

namespace GalveRia.SecondaryTagging
{
    internal sealed class TypedDomainItemValidator : ITypedDomainItemValidator
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IValidationService _validationService;

        public TypedDomainItemValidator(
            ICurrentDocumentService currentDocumentService,
            IValidationService validationService)
        {
            _currentDocumentService = currentDocumentService;
            _validationService = validationService;
        }

        /// <summary>
        /// The caller gets true for an acceptable item, and the message goes out through result.
        /// </summary>
        public bool ValidateTypedDomainItem(
            ITypedDomainItemsRepository typedDomainItemsListToCheckAgainst, 
            ITypedDomainItem typedDomainItem, 
            IReadOnlyCollection<string> allItemsOfTypeStrings,
            ref string result)
        {
            bool isItemValid;

            if (typedDomainItem.Items.Count == 0)
            {
                // result takes the service message even when the value is valid.
                var validationResult = ValidateValue(typedDomainItem.ElementValue, typedDomainItem);
                result = validationResult.ValidationMessage;

                isItemValid = validationResult.IsValid;

                if (!validationResult.IsValid && !string.IsNullOrEmpty(typedDomainItem.ElementValue))
                {
                    if (typedDomainItem.MinOccurs > 0 && string.IsNullOrEmpty(typedDomainItem.ElementValue))
                    {
                        isItemValid = false;
                    }

                    if (typedDomainItem.MinOccurs == 0 && string.IsNullOrEmpty(typedDomainItem.ElementValue))
                    {
                        isItemValid = true;
                    }
                }
            }
            else
            {
                // Sub-item messages stay inside ValidateStructure, so for an item with sub-items
                // result keeps its incoming text unless the duplicate check replaces it.
                isItemValid = ValidateStructure(typedDomainItemsListToCheckAgainst, typedDomainItem);
            }

            // Recursive calls for sub-items pass an empty list, so sub-items never go through the
            // duplicate check.
            if (allItemsOfTypeStrings.Any())
            {
                // For DimensionId "D1" and text "42" this gives "D1 42", the form compared against
                // allItemsOfTypeStrings.
                var typedDomainCombination = string.Format(
                    "{0} {1}",
                    typedDomainItem.DimensionId, 
                    typedDomainItem.ToString());

                // A combination match alone is not enough; the id must also be in the document's
                // repository or in the list checked against, so an item stored in neither passes.
                var isDuplicateTypd = _currentDocumentService.CurrentDocument.TypedDomainItems.Contains(typedDomainItem.Id)
                    && allItemsOfTypeStrings.Contains(typedDomainCombination);

                if (!isDuplicateTypd)
                {
                    isDuplicateTypd = typedDomainItemsListToCheckAgainst.Contains(typedDomainItem.Id)
                        && allItemsOfTypeStrings.Contains(typedDomainCombination);
                }

                if (isDuplicateTypd)
                {
                    result = Properties.Resources.TableDocumentEditorViewModelDuplicateCSTMessage;
                    isItemValid = false;
                }
            }

            return isItemValid;
        }

        private ValidationResult ValidateValue(string value, ITypedDomainItem typedDomainItem)
        {
            return _validationService.ValidateValue(
                _currentDocumentService.CurrentDocument.FormatCulture,
                value,
                typedDomainItem.TypeDefinition,
                true);
        }

        private bool ValidateStructure(ITypedDomainItemsRepository typedDomainItemsListToCheckAgainst, ITypedDomainItem typedDomainItem)
        {
            var isStructureValid = true;
            var validationMessage = string.Empty;

            // The query is enumerated to the end, so every sub-item is validated even after one
            // fails; their messages share one local string and are dropped.
            foreach (var invalidSubItem in from subItem in typedDomainItem.Items
                                           where !ValidateTypedDomainItem(
                                               typedDomainItemsListToCheckAgainst,
                                               subItem,
                                               new List<string>(),
                                               ref validationMessage)
                                           select subItem)
            {
                isStructureValid = false;
            }

            // The item itself is excluded by id, so an already stored item does not clash with its
            // own entry.
            if (typedDomainItemsListToCheckAgainst.GetItemsByDimesionAndElementName(
                typedDomainItem.TaxonomyId,
                typedDomainItem.DimensionId,
                typedDomainItem.ElementName)
                .Where(item => item.ToString() == typedDomainItem.ToString() && item.Id != typedDomainItem.Id)
                .Any())
            {
                isStructureValid = false;
            }

            return isStructureValid;
        }
    }
}
