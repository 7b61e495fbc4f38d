/*
 * Reports two read-only tagging mode flags: note column creation and tag creation.
 */
using Data;

namespace Services.Contracts
{
    public interface ITaxonomyTaggingModeService
    {
        bool IsNoteColumnInCreationMode { get; }
        bool IsInTagCreationMode { get; }
    }
}
