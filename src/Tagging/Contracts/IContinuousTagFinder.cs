/*
 * Builds a continuous tag group container for an assembled document.
 */
using Data;

namespace Tagging.Contracts
{
    public interface IContinuousTagFinder
    {
        ContinuousTagGroupContainer CreateContinuousTagGroupContainer(IRatDocument assembledDocument);
    }
}
