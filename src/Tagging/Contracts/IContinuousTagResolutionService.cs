/*
 * Combines continuous tags within an assembled document in place.
 */
using Data;

namespace Tagging.Contracts
{
    public interface IContinuousTagResolutionService
    {
        void CombineContinuousTags(IRatDocument assembledDocument);
    }
}
