/*
 * Contract for removing typed domain item references to the table with a given id.
 */
namespace GalveRia.DpmServices;

public interface ITypedDomainItemLinkingService
{
    void RemoveTableReferences(string tableId);
}
