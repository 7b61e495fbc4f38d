/*
 * Classifies a taxonomy authority by whether it needs custom XBRL naming and whether it is a CIPC
 * taxonomy.
 */
using Data;

namespace Services.Export.Contracts;

public interface IXbrlExportFormatResolutionService
{
   bool IsCustomXbrlNamingRequired(TaxonomySelectorItem authority);

   bool IsCipcTaxonomy(TaxonomySelectorItem authority);
}
