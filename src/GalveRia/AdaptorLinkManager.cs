/*
 * Applies a taxonomy node's adaptor type to the tagged cells of a table. Each cell picked by the
 * base class's FilterCalculations gets a new data object of the node's type from the taxonomy
 * service, carrying over the old data and an updated scale. The anchor and cell are then written
 * back to the current document. The public async method passes this per-table work as a delegate
 * to the base class's ApplyAdaptorToTablesAsync.
 */
namespace GalveRia
{   
    using System;
    using Controls.TableEditor.Interfaces;
    using Data;
    using Services.Contracts.CurrentDocument;
    using Services.Application.Contracts;
    using EnsureThat;

    internal sealed class AdaptorLinkManager : LinkManagerBase, IAdaptorLinkManager
    {
        #region Fields
        /// <summary>
        /// Builds the replacement data object for each anchor from the chosen node's type.
        /// </summary>
        private readonly Services.Contracts.Taxonomy.ITaxonomyService _taxonomyService;

        private readonly Tagging.Contracts.Scales.IDataObjectScalesService _dataObjectScalesService;
        #endregion
        
        public AdaptorLinkManager(
            ApplicationMenuViewModel avm,
            Func<TablesDocumentEditorViewModel> tdevmProvider,
            ICurrentDocumentService currentDocumentService,
            Services.Contracts.Taxonomy.ITaxonomyService taxonomyService,
            Tagging.Contracts.Scales.IDataObjectScalesService dataObjectScalesService,
            IBusyService busyService)
            : base(avm, tdevmProvider, currentDocumentService, busyService)
        {
            // Only the two dependencies kept by this class are checked here; the others go
            // straight to the base constructor.
            EnsureThat.Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            EnsureThat.Ensure.That(dataObjectScalesService, nameof(dataObjectScalesService)).IsNotNull();

            this._taxonomyService = taxonomyService;
            this._dataObjectScalesService = dataObjectScalesService;
        }

        public async System.Threading.Tasks.Task ApplyAdaptorToTableAsync(Data.Interfaces.ITableEditor table, TaxonomyData.TaxonomyNodeSlim node)
        {
            await this.ApplyAdaptorToTablesAsync(() =>
                ApplyToFixedTable(table, node));
        }
        
        private void ApplyToFixedTable(Data.Interfaces.ITableEditor table, TaxonomyData.TaxonomyNodeSlim node)
        {
            foreach (var anchor in this.FilterCalculations(table.Cells))
            {
                // Requests an object of node.Type, seeded with the anchor's current value and
                // tagging context, with the numeric type left as NotSet.
                var newData = this._taxonomyService.GetDataTagDataObject(node.Type, anchor.Anchor.Data.Value, NumericTypeEnum.NotSet
                        , this.CurrentDocumentService.CurrentDocument, anchor.Anchor.Data.TaggingContext, anchor.Anchor, false);
                // A null result leaves the anchor's old data in place, but the two document
                // updates below still run.
                if (newData != null)
                {
                    // The copy reads from the old object, so it must happen before the new object
                    // replaces it on the anchor.
                    newData.CopyDataFrom(anchor.Anchor.Data);
                    anchor.Anchor.Data = newData;

                    // Runs after the new object is attached, so the scale update sees the anchor
                    // already holding it.
                    this._dataObjectScalesService.UpdateDataObjectScaleByAdaptorType(newData, anchor.Anchor);
                }

                // Anchor and cell are written back on every pass, whether or not the data was
                // replaced.
                this.CurrentDocumentService.CurrentDocument.TagAnchors.Update(anchor.Anchor);
                this.CurrentDocumentService.CurrentDocument.TableCells.Update(anchor);
            }
        }
    }
}
