/*
 * Looks up taxonomy data for DPM checks: it finds a table cell within a taxonomy, gets a
 * document's taxonomy, and reads a tag's filing indicator.
 */
using ApplicationData = TaxonomyData;
using Data;
using Data.Interfaces;
using Validation.Taxonomy.DpmValidationRule;

namespace Validation.Taxonomy
{
    internal interface IDpmTaxonomyService
    {
        ITableCellData FindTableCell(ITableCellReference cellReference, ApplicationTaxonomy taxonomy);
        ApplicationTaxonomy GetTaxonomy(IRatDocument document);
        string GetFilingIndicator(IXbrlTag tag, IRatDocument document);
    }
}
