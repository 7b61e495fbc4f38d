/*
 * Declares two taxonomy selector roots, one for licensed and one for unlicensed taxonomies.
 */
using Data;

namespace Dialogs.NewDocumentWizard.Interfaces
{
    public interface INewDocumentWizardTaxonomyService
    {
        TaxonomySelectorItem GetLicensedTaxonomyRoot();
        TaxonomySelectorItem GetUnlicensedTaxonomyRoot();
    }
}
