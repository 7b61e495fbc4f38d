/*
 * Declares setting a tag's unit by anchor id, where the unit id may be null.
 */
namespace Tagging.Contracts.Units
{
    using JetBrains.Annotations;

    public interface ITagUnitUpdateService
    {
        void TrySetUnitForTag([NotNull] string anchorId, [CanBeNull] string unitId);
    }
}
