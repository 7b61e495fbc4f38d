/*
 * Builds the tag, anchor and data cell item for one table cell by delegating to three builders,
 * and exposes their results through Tag, Anchor and DataCellItem. CreateTag must run before
 * CreateDataCellItem or NullifyDataPoint. It stores the taxonomy node and has the anchor builder
 * create an anchor from the tag just built, and those later calls read that anchor and node.
 */
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using EnsureThat;
using Tagging.TableDefinitionTagging.DimensionalValidators;

namespace Tagging.TableDefinitionTagging.TableCellTagBuilders
{
   internal sealed class TableCellTagBuilder : ITableCellTagBuilder
   {
      private readonly ITagDataBuilder _tagDataBuilder;
      private readonly ITagAnchorBuilder _tagAnchorBuilder;
      private readonly IDataCellBuilder _dataCellBuilder;

      /// <summary>
      /// Kept from CreateTag for CreateDataCellItem, which receives no node of its own.
      /// </summary>
      private TaxonomyData.TaxonomyNode _taxonomyNode;

      public TableCellTagBuilder(ITagDataBuilder tagDataBuilder, ITagAnchorBuilder tagAnchorBuilder, IDataCellBuilder dataCellBuilder)
      {
         Ensure.That(tagDataBuilder, nameof(tagDataBuilder)).IsNotNull();
         Ensure.That(tagAnchorBuilder, nameof(tagAnchorBuilder)).IsNotNull();
         Ensure.That(dataCellBuilder, nameof(dataCellBuilder)).IsNotNull();

         this._tagDataBuilder = tagDataBuilder;
         this._tagAnchorBuilder = tagAnchorBuilder;
         this._dataCellBuilder = dataCellBuilder;
      }

      public IXbrlTag Tag
      {
         get
         {
            return this._tagDataBuilder.Tag;
         }
      }

      public ITagAnchor Anchor
      {
         get
         {
            return this._tagAnchorBuilder.Anchor;
         }
      }

      public TableDataCellItem DataCellItem
      {
         get
         {
            return this._dataCellBuilder.DataCellItem;
         }
      }

      public void CreateTag(TaxonomyData.TaxonomyNode taxonomyNode, IDimensionalValidator dimensionalValidator, string id, bool isFixedFormatDocument, string tableCode, ICollection<CellCode> cellCodes, bool shouldInitialiseDataPoints)
      {
         this._taxonomyNode = taxonomyNode;
         this._tagDataBuilder.Create(taxonomyNode, dimensionalValidator, id, isFixedFormatDocument);
         // The anchor builder receives the tag data builder itself and reads its Tag and type
         // data, so it must run after the tag data builder's Create has filled them in.
         this._tagAnchorBuilder.Create(this._tagDataBuilder, tableCode, cellCodes, shouldInitialiseDataPoints);
      }

      public void NullifyDataPoint()
      {
         this._tagAnchorBuilder.NullifyDataPoint();
      }

      public void CreateDataCellItem(ITableCellData dataCell, ITableLayoutDefinition tableDefinition, ITableReference tableReference)
      {
         this._dataCellBuilder.Create(this._tagAnchorBuilder.Anchor, this._taxonomyNode);
         this._dataCellBuilder.SetTableData(dataCell, tableDefinition, tableReference);

         // The same reference id goes on both the anchor and the tag, tying them to the table
         // reference used for the data cell item.
         this._tagAnchorBuilder.Anchor.TableReferenceId = tableReference.ReferenceId;
         this._tagDataBuilder.Tag.TableReferenceId = tableReference.ReferenceId;
      }
   }
}
