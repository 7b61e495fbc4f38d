/*
 * Immutable inputs for the delete-tags prompt: the requested deletion target plus the data-object
 * and tag counts that decide the offered choices.
 */
using Data.Enums;

namespace GalveRia.DeleteTagsPrompt
{
    internal sealed class DeleteTagsPromptParams
    {
        public DeleteTagsPromptParams(TagDeletionTarget tagDeletionTarget, int dataObjectCount, int tagCount)
        {
            TagDeletionTarget = tagDeletionTarget;
            DataObjectCount = dataObjectCount;
            TagCount = tagCount;
        }

        public TagDeletionTarget TagDeletionTarget { get; }

        public int DataObjectCount { get; }

        public int TagCount { get; }
    }
}
