/*
 * Declares a source of a read-only country collection.
 */
using System.Collections.Generic;
using Data;

namespace Dialogs.NewDocumentWizard.Interfaces
{
    public interface ICountryService
    {
        IReadOnlyCollection<Country> GetCountries();
    }
}
