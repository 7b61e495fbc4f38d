/*
 * Creates the anchor that links an XBRL tag to the current document, fills its data with a
 * placeholder object and sets up scales for that data. Create reads the tag, node type, numeric
 * type and tagging context from the tag data builder, so that builder's own Create must finish
 * first. The steps run in a fixed order: the anchor must exist before its data is assigned, and
 * the data must exist before scales are set on it. Anchor holds the result of the latest Create.
 */
using System.Collections.Generic;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Tagging.Scales.FixedFormat;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
   internal sealed class TagAnchorBuilder : ITagAnchorBuilder
   {
      private readonly ApplicationTaxonomy _taxonomy;
      private readonly ICurrentDocumentService _currentDocumentService;
      private readonly IPlaceholderObjectCreationService _placeholderObjectCreationService;
      private readonly IDataObjectScalesSelector _dataObjectScalesSelector;
      private readonly ITagAnchorFactory _tagAnchorFactory;

      /// <summary>
      /// Set on each Create and read afterwards by the context and scale helpers.
      /// </summary>
      private ITagDataBuilder _tagCreator;

      public TagAnchorBuilder(ApplicationTaxonomy taxonomy, ICurrentDocumentService currentDocumentService, IPlaceholderObjectCreationService placeholderObjectCreationService, IDataObjectScalesSelector dataObjectScalesSelector, ITagAnchorFactory tagAnchorFactory)
      {
         Ensure.That(taxonomy, nameof(taxonomy)).IsNotNull();
         Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
         Ensure.That(placeholderObjectCreationService, nameof(placeholderObjectCreationService)).IsNotNull();
         Ensure.That(dataObjectScalesSelector, nameof(dataObjectScalesSelector)).IsNotNull();
         Ensure.That(tagAnchorFactory, nameof(tagAnchorFactory)).IsNotNull();

         this._taxonomy = taxonomy;
         this._currentDocumentService = currentDocumentService;
         this._placeholderObjectCreationService = placeholderObjectCreationService;
         this._dataObjectScalesSelector = dataObjectScalesSelector;
         this._tagAnchorFactory = tagAnchorFactory;
      }

      public ITagAnchor Anchor { get; private set; }

      public void Create(ITagDataBuilder tagCreator, string tableCode, ICollection<CellCode> cellCodes, bool shouldInitialiseDataPoints)
      {
         this._tagCreator = tagCreator;
         this.CreateTagAnchor(this._tagCreator.Tag);
         this.CreateAnchorData(shouldInitialiseDataPoints);
         this.SetScales(tableCode, cellCodes);
      }

      /// <summary>
      /// Empties the three value forms of the anchor data. It needs Create to have run, because
      /// Anchor is null before that.
      /// </summary>
      public void NullifyDataPoint()
      {
         this.Anchor.Data.Value = string.Empty;
         this.Anchor.Data.FormattedDisplayValue = string.Empty;
         this.Anchor.Data.FormattedXbrlValue = string.Empty;
      }

      private void CreateTagAnchor(IXbrlTag xbrlTag)
      {
         this.Anchor = this._tagAnchorFactory.Create(xbrlTag.Id, this._currentDocumentService.CurrentDocument);
         // The link runs both ways: the anchor lists the tag id, and the tag's AnchorRef holds the
         // anchor id.
         this.Anchor.Tags.Add(xbrlTag.Id);
         xbrlTag.AnchorRef = this.Anchor.Id;
      }

      private void CreateAnchorData(bool shouldInitialiseDataPoints)
      {
         // shouldInitialiseDataPoints chooses between a placeholder with a random value and one
         // with an empty value. The context is built the same way in both cases.
         this.Anchor.Data = shouldInitialiseDataPoints ? this._placeholderObjectCreationService.GetPlaceholderObjectWithRandomValue(this.CreateContext()) :
                                                         this._placeholderObjectCreationService.GetPlaceholderObjectWithEmptyValue(this.CreateContext());
      }

      private PlaceholderObjectContext CreateContext()
      {
         // The date format goes through OrValue with an empty string as its fallback. The culture
         // and DPM flag come from the current document, and the element name comes from the tag.
         return new PlaceholderObjectContext(this._tagCreator.TaxonomyNodeType, this._taxonomy, this.GetCurrentDocumentCulture(), this._tagCreator.TaggingContext,
                                             this._currentDocumentService.CurrentDocument.AuthorSettings.DateCustomFormat.OrValue(string.Empty), this._tagCreator.Tag.ElementName,
                                             this._currentDocumentService.CurrentDocument.IsDPMDocument);
      }

      private System.Globalization.CultureInfo GetCurrentDocumentCulture()
      {
         return this._currentDocumentService.CurrentDocument.FormatCultureInfo;
      }

      private void SetScales(string tableCode, ICollection<CellCode> cellCodes)
      {
         this._dataObjectScalesSelector.InitializeScalesForDataObject(this.Anchor.Data, this._tagCreator.TaxonomyNodeType, this._tagCreator.NumericType,
                                                                      this._currentDocumentService.CurrentDocument.AuthorSettings, this._taxonomy, tableCode, cellCodes);
      }
   }
}
