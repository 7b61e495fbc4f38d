/*
 * Backs a confirmation dialog that lets the user remove tags alone or tags together with their
 * data objects. The constructor reads DeleteTagsPromptParams once to decide which choices are
 * enabled, pick the starting target and compose the prompt text. After that, only
 * TagDeletionTarget changes.
 */
using Common.Interaction;
using Data.Enums;
using EnsureThat;
using GalveRia.Properties;

namespace GalveRia.DeleteTagsPrompt
{
    internal sealed class DeleteTagsPromptViewModel : ConfirmationDialogViewModelBase
    {
        /// <summary>
        /// Backing store for TagDeletionTarget, written by the constructor and then through the
        /// base class's SetValue.
        /// </summary>
        private TagDeletionTarget _tagDeletionTarget;

        public DeleteTagsPromptViewModel(DeleteTagsPromptParams deleteTagsPromptParams)
        {
            Ensure.That(deleteTagsPromptParams, nameof(deleteTagsPromptParams)).IsNotNull();

            // Removing tags alone is offered only when there are tags and the target is not tags and
            // data objects without alternative.
            CanDeleteTags = deleteTagsPromptParams.TagCount > 0 && deleteTagsPromptParams.TagDeletionTarget != TagDeletionTarget.TagsAndDataObjectsWithoutAlternative;
            // For example, TagCount 0 and DataObjectCount 5 give CanDeleteTags false and
            // CanDeleteTagsAndDataObjects true, so the starting target below becomes
            // TagsAndDataObjects.
            CanDeleteTagsAndDataObjects = deleteTagsPromptParams.DataObjectCount > 0;

            // When tags alone cannot be removed, the target falls back to tags and data objects.
            TagDeletionTarget = CanDeleteTags ? deleteTagsPromptParams.TagDeletionTarget : TagDeletionTarget.TagsAndDataObjects;
            DisplayPromptText = GetDisplayPromptText(deleteTagsPromptParams.DataObjectCount, deleteTagsPromptParams.TagCount);
        }

        public TagDeletionTarget TagDeletionTarget
        {
            get => _tagDeletionTarget;
            set => SetValue(ref _tagDeletionTarget, value);
        }

        public string DisplayPromptText { get; }

        public bool CanDeleteTags { get; }

        public bool CanDeleteTagsAndDataObjects { get; }

        /// <summary>
        /// Appends the count message and then the continue question, with nothing between them, so
        /// any spacing must come from the resource strings.
        /// </summary>
        private static string GetDisplayPromptText(int dataObjectCount, int tagCount)
        {
            var stringBuilder = new System.Text.StringBuilder();
            var tagAndDataObjectCountMessage = GetTagAndDataObjectCountMessage(dataObjectCount, tagCount);
            stringBuilder.Append(tagAndDataObjectCountMessage);
            stringBuilder.Append(Resources.RemoveTagsCommandAreYouSureYouWantToContinue);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Picks the message by which counts are nonzero. When both are nonzero, the combined text
        /// gets tags first and data objects second as format arguments. When only data objects are
        /// nonzero, the data-object text is used. Otherwise the tags text is used, even when both
        /// counts are 0.
        /// </summary>
        private static string GetTagAndDataObjectCountMessage(int dataObjectCount, int tagCount)
        {           
            if (dataObjectCount != 0)
            {
                return tagCount != 0
                    ? string.Format(Resources.RemoveTagsCommandNumberOfTagsAndDataObjects, tagCount, dataObjectCount)
                    : string.Format(Resources.RemoveTagsCommandNumberOfDataObjects, dataObjectCount);
            }

            return string.Format(Resources.RemoveTagsCommandNumberOfTags, tagCount);
        }
    }
}
