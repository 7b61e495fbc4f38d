/*
 * Resolves continuous tag conflicts in an assembled document, given segment ids for a hidden
 * section.
 */
using Data;
using System;
using System.Collections.Generic;

namespace Tagging.Contracts
{
    public interface IContinuousTagConflictResolutionService
    {
        void ResolveConflicts(IRatDocument assembledDocument, ISet<Guid> segmentIdsToIncludeInHiddenSection);
    }
}
