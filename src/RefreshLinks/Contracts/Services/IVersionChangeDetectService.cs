/*
 * Builds a VersionChangeResult from older and current versionable items.
 */
using System.Collections.Generic;
using Common;


namespace RefreshLinks.Contracts.Services
{
    public interface IVersionChangeDetectService
    {
        VersionChangeResult DetectChanges(IEnumerable<IVersionable> oldItems, IEnumerable<IVersionable> currentItems);
    }
}
