/*
 * Works out which scales numeric data objects may use, and sets their source scale and significant
 * decimals. The destination scale lists are the taxonomy's variable scales merged with the default
 * scales. When no taxonomy is available, only the default scales are returned.
 * UpdateDataObjectScaleByAdaptorType reads the open document and the anchor's first tag to get a
 * numeric type, then chooses a source scale from the adaptor type, the tag's XBRL type and whether
 * the document is DPM. UpdateMonetaryDataObjectScales gets its decimals from the taxonomy's
 * variable scale definition when the destination scale is a variable reference, and from the
 * significant decimals selector otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Constants;
using Common.Extensions;
using Data;
using EnsureThat;
using Services;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Validation;
using SuccincT.Options;
using Tagging.Contracts.Scales;
using Tagging.Scales.FixedFormat;

namespace Tagging.Scales
{
    internal sealed class DataObjectScalesService : IDataObjectScalesService
    {
        private readonly IAuthorSettings _settings;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ISignificantDecimalsSelector _significantDecimalsSelector;
        private readonly IValidationService _validationService;
        
        public DataObjectScalesService(IAuthorSettings settings,
                                       IDocumentTaxonomyFinder documentTaxonomyFinder,
                                       ICurrentDocumentService currentDocumentService,
                                       ISignificantDecimalsSelector significantDecimalsSelector,
                                       IValidationService validationService)
        {
            Ensure.That(settings, nameof(settings)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(significantDecimalsSelector, nameof(significantDecimalsSelector)).IsNotNull();
            Ensure.That(validationService, nameof(validationService)).IsNotNull();
    
            _settings = settings;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _currentDocumentService = currentDocumentService;
            _significantDecimalsSelector = significantDecimalsSelector;
            _validationService = validationService;
        }
        
        public IScale GetDefaultDestinationScale()
        {
            return Scale.Absolute;
        }

        public IScale GetDefaultSourceDataScale()
        {
            return _settings.DefaultSourceDataScale;
        }

        /// <summary>
        /// Lists scales for the open document. With no document, the taxonomy finder is not called
        /// and only the default scales come back. With a document whose taxonomy is not found, the
        /// result is also the defaults alone.
        /// </summary>
        public IEnumerable<IScale> GetDestinationScales()
        {
            var document = _currentDocumentService.CurrentDocument;
            var taxonomy = document == null ? Option<ApplicationTaxonomy>.None() : _documentTaxonomyFinder.TryGetTaxonomy(document);

            return taxonomy.HasValue ? GetVariableAndDefaultScales(taxonomy.Value.VariableScales) : Scale.GetDefaultScales();
        }

        /// <summary>
        /// Does the same merge for a taxonomy passed in by the caller instead of the open
        /// document's. A null taxonomy throws.
        /// </summary>
        public IEnumerable<IScale> GetDestinationScales(TaxonomySelectorItem taxonomy)
        {
            Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();

            return GetVariableAndDefaultScales(taxonomy.VariableScales);
        }

        public IEnumerable<IScale> GetSourceDataScales()
        {
            return Scale.GetDefaultScales();
        }

        /// <summary>
        /// Leaves SourceScale untouched when no document is open or the numeric type resolves to
        /// NotSet.
        /// </summary>
        public void UpdateDataObjectScaleByAdaptorType(IGenericDataObject dataObject, ITagAnchor tagAnchor)
        {
            var document = _currentDocumentService.CurrentDocument;
            
            if (document == null)
            {
                return;
            }
            
            // Only the first tag on the anchor is looked up. An anchor with no tags gives an empty
            // option, so taxonomyId becomes null and the numeric type is judged without a
            // taxonomy.
            var tag = tagAnchor.Tags.TryFirst().FastMap(ti => document.XbrlTags.Find(ti));
            var taxonomyId = tag.FastMap(t => t.TaxonomyId).OrValue((string)null);
            var numericType = _validationService.GetNumericType(dataObject.Type, taxonomyId);

            if (numericType == NumericTypeEnum.NotSet)
            {
                return;
            }
            
            dataObject.SourceScale = GetDataObjectScaleByAdaptorType(document, dataObject, tag, numericType);
        }

        /// <summary>
        /// A percent-based XBRL type returns Hundredths before the numeric type is checked, so a
        /// percent-based monetary item still gets Hundredths. Monetary items use the given
        /// document's own author settings, not the injected _settings. NotSet and any unlisted
        /// value throw.
        /// </summary>
        public IScale GetScaleByValueType(IRatDocument document, NumericTypeEnum numericType, string xbrlType)
        {
            if (XbrliItemTypeNames.IsPercentBased(xbrlType))
            {
                return Scale.Hundredths;
            }
            
            switch (numericType)
            {
                case NumericTypeEnum.Monetary:
                    return document.AuthorSettings.DefaultDestinationScale;
                case NumericTypeEnum.Pure:
                case NumericTypeEnum.Shares:
                case NumericTypeEnum.PerShare:
                case NumericTypeEnum.Other:
                    return Scale.Absolute;
                default:
                    throw new ArgumentOutOfRangeException($@"Unknown '{numericType}' numeric type");
            }
        }
        
        /// <summary>
        /// Only dataObject and conditionalValue are checked for null. The variable-scale branch
        /// also reads taxonomy, and the other branch passes it on to the selector.
        /// </summary>
        public void UpdateMonetaryDataObjectScales(IGenericDataObject dataObject, 
            string taxonomyNodeType, 
            ApplicationTaxonomy taxonomy, 
            string conditionalValue, 
            IEnumerable<CellCode> cellCodes)
        {
            Ensure.That(dataObject, nameof(dataObject)).IsNotNull();
            Ensure.That(conditionalValue, nameof(conditionalValue)).IsNotNull();

            // A variable scale reference sets both its own Value and the decimals. Any other scale
            // only sets SignificantDecimals.
            if (dataObject.DestinationScale is IVariableScaleReference variableScale)
            {
                UpdateVariableScale(dataObject, taxonomy, conditionalValue, variableScale);
            }
            else
            {
                var significantDecimals =
                    _significantDecimalsSelector.GetSignificantDecimals(taxonomyNodeType, taxonomy, conditionalValue, cellCodes);

                dataObject.DisplayFormat.SignificantDecimals = significantDecimals;
            }
        }

        /// <summary>
        /// Union drops duplicates and keeps the variable scale references ahead of the defaults, so
        /// a reference equal to a default scale appears once, in its variable position.
        /// </summary>
        private static IEnumerable<IScale> GetVariableAndDefaultScales(IEnumerable<IVariableScaleDefinition> variableScales)
        {
            return variableScales.Select(s => s.GetScaleReference()).Union(Scale.GetDefaultScales());
        }

        /// <summary>
        /// The checks run in this order. Calculation and ReportVariable always get Absolute. Then a
        /// percent-based tag gives Hundredths for Manual objects and Absolute for the rest. A
        /// Manual object in a non-DPM document copies its DestinationScale. Otherwise, monetary
        /// objects take the document's DefaultSourceDataScale and others keep their current
        /// SourceScale. For example, a Manual monetary object gets the document default in a DPM
        /// document, but its DestinationScale in any other document.
        /// </summary>
        private static IScale GetDataObjectScaleByAdaptorType(IRatDocument document, 
            IGenericDataObject dataObject,
            Option<IXbrlTag> tag,
            NumericTypeEnum numericType)
        {
            if (dataObject.AdaptorType == InternalDataAdaptorTypes.Calculation
                || dataObject.AdaptorType == InternalDataAdaptorTypes.ReportVariable)
            {
                return Scale.Absolute;
            }

            // When there is no tag, the object counts as not percent-based.
            var isPercentBased = tag.FastMap(t => XbrliItemTypeNames.IsPercentBased(t.XbrlType)).OrValue(false);

            if (isPercentBased)
            {
                return dataObject.AdaptorType == InternalDataAdaptorTypes.Manual
                           ? Scale.Hundredths
                           : Scale.Absolute;
            }

            if (dataObject.AdaptorType == InternalDataAdaptorTypes.Manual)
            {
                return !document.IsDPMDocument
                           ? dataObject.DestinationScale
                           : numericType == NumericTypeEnum.Monetary
                               ? document.AuthorSettings.DefaultSourceDataScale
                               : dataObject.SourceScale;
            }

            return numericType == NumericTypeEnum.Monetary
                       ? document.AuthorSettings.DefaultSourceDataScale
                       : dataObject.SourceScale;
        }

        private void UpdateVariableScale(IGenericDataObject dataObject, 
            ApplicationTaxonomy taxonomy,
            string conditionalValue,
            IVariableScaleReference variableScaleReference)
        {
            // The definition is matched by Id among the taxonomy's variable scales. No match makes
            // the Ensure check below throw.
            var variableScale = taxonomy.VariableScales.FirstOrDefault(s => s.Id == variableScaleReference.Id);

            Ensure.That(variableScale, nameof(variableScale)).IsNotNull();

            // The required decimals are computed from the data object's actual value as resolved
            // for this taxonomy, together with the conditional value.
            var requiredDecimals = variableScale.CalculateRequiredDecimals(GetActualValue(dataObject, taxonomy.UniqueId), conditionalValue);

            // A negative result becomes the scale value and a positive one becomes the decimals,
            // with the other set to 0. For example, -3 gives Value 3 and SignificantDecimals 0,
            // while 2 gives Value 0 and SignificantDecimals 2.
            variableScaleReference.Value = Math.Max(-requiredDecimals, 0);
            dataObject.DisplayFormat.SignificantDecimals = (uint)Math.Max(requiredDecimals, 0);
        }

        private decimal GetActualValue(IGenericDataObject dataObject, string taxonomyId)
        {
            // The actual value comes back from the validation service and is converted with
            // Convert.ToDecimal before use.
            return Convert.ToDecimal(_validationService.GetXbrlActualValue(dataObject, taxonomyId, false, true, false));
        }
    }
}
