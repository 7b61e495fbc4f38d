/*
 * Provides a parameterless delete-tags command that forwards to the selected-tags command with a
 * null argument, so deletion follows the current editor selection.
 */
namespace GalveRia.Commands.Tagging
{
   using GalveRia.Commands.Contracts;
   using System.Windows.Input;

   using Common.Commands;

   using EnsureThat;

   internal sealed class DeleteTagsCommand : AsyncRelayCommand, IDeleteTagsCommand
   {
      private readonly IDeleteSelectedTagsCommand _deleteSelectedTagsCommand;

      private readonly IDeleteSegmentItemTagsCommand _deleteSegmentItemTagsCommand;

      public DeleteTagsCommand(IDeleteSelectedTagsCommand deleteSelectedTagsCommand, IDeleteSegmentItemTagsCommand deleteSegmentItemTagsCommand)
      {
         Ensure.That(deleteSelectedTagsCommand, nameof(deleteSelectedTagsCommand)).IsNotNull();
         Ensure.That(deleteSegmentItemTagsCommand, nameof(deleteSegmentItemTagsCommand)).IsNotNull();

         _deleteSelectedTagsCommand = deleteSelectedTagsCommand;
         _deleteSegmentItemTagsCommand = deleteSegmentItemTagsCommand;

         InitializeDelegates(DoDeleteTags, CanDeleteTags);
      }

      private void DoDeleteTags()
      {
         // This command is also enabled when only the segment-item command can run, so the
         // selected-tags command's own CanExecute is checked again before forwarding.
         if (!_deleteSelectedTagsCommand.CanExecute(null))
         {
            return;
         }
         _deleteSelectedTagsCommand.Execute(null);
      }

      private bool CanDeleteTags()
      {
         return _deleteSegmentItemTagsCommand.CanExecute(null) || _deleteSelectedTagsCommand.CanExecute(null);
      }
   }
}
