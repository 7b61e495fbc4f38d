/*
 * Contract with a single call that inserts automatic includes into an export document.
 */
using Data;

namespace Services.Contracts
{
    public interface IAutomaticIncludesExportService
    {
        void InsertAutomaticIncludes(IRatDocument exportDocument);
    }
}
