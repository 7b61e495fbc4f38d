/*
 * Contract for deleting unused typed domain members, skipping the usage checks in the listed
 * tables.
 */
using System.Collections.Generic;

namespace GalveRia.DpmServices;

public interface ITypedDomainMemberRemovalService
{
    void DeleteAllUnusedTypedDomainMembers(IEnumerable<string> tablesIdsToExcludeChecking);
}
