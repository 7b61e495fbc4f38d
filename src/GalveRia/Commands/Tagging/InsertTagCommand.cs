/*
 * Exposes a single insert-tag command that is enabled when any of three tagging commands
 * (selection, segment item, auto table content) can run. Executing it only ever runs the selection
 * command in normal tagging mode.
 */
using GalveRia.Commands.Contracts;
using Common.Commands;
using Data.Enums;
using EnsureThat;

namespace GalveRia.Commands.Tagging
{
	internal sealed class InsertTagCommand : AsyncRelayCommand, IInsertTagCommand
    {
        #region private fields

        private readonly ITagSelectionCommand _tagSelectionCommand;

        private readonly ITagSegmentItemCommand _tagSegmentItemCommand;

        private readonly IAutoTagTableContentCommand _autoTagTableContentCommand;

        #endregion

        #region constructor

        /// <summary>
        /// All three commands are required; Ensure throws on a null argument before any field is
        /// set or the delegates are registered.
        /// </summary>
        public InsertTagCommand(ITagSelectionCommand tagSelectionCommand, ITagSegmentItemCommand tagSegmentItemCommand, IAutoTagTableContentCommand autoTagTableContentCommand)
        {
            Ensure.That(tagSelectionCommand, "tagSelectionCommand").IsNotNull();
            Ensure.That(tagSegmentItemCommand, "tagSegmentItemCommand").IsNotNull();
            Ensure.That(autoTagTableContentCommand, "autoTagTableContentCommand").IsNotNull();

            _tagSelectionCommand = tagSelectionCommand;
            _tagSegmentItemCommand = tagSegmentItemCommand;
            _autoTagTableContentCommand = autoTagTableContentCommand;
            InitializeDelegates(DoInsertTag, CanInsertTag);
        }

        #endregion

        #region InsertTagCommand implementation

        /// <summary>
        /// Re-checks the selection command first, because the command can be enabled by the segment
        /// or table commands alone, in which case execution does nothing.
        /// </summary>
        private void DoInsertTag()
        {
            if (_tagSelectionCommand.CanExecute(TaggingOperation.Normal) == false)
            {
                return;
            }

            _tagSelectionCommand.Execute(TaggingOperation.Normal);
        }

        /// <summary>
        /// Short-circuits left to right: the segment and table commands are asked only when the
        /// selection command cannot run, both with a null parameter.
        /// </summary>
        private bool CanInsertTag()
        {
            return _tagSelectionCommand.CanExecute(TaggingOperation.Normal)
                   || _tagSegmentItemCommand.CanExecute(null)
                   || _autoTagTableContentCommand.CanExecute(null);
        }

        #endregion
    }
}
