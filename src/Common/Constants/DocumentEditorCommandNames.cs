/*
 * Names document editor commands as string constants and groups those that need synchronization
 * into one set, so a handler can test a command name by membership. The set uses the default
 * case-sensitive comparer, so a name must match exactly: "PasteCommand" is found, "pastecommand"
 * is not.
 */
using System.Collections.Generic;

namespace Common.Constants
{
    public static class DocumentEditorCommandNames
    {
        public const string DeleteCommandName = "DeleteCommand";

        public const string DeleteRangeCommandName = "DeleteRangeCommand";

        public const string DeleteTableCellCommandName = "DeleteTableCellCommand";

        public const string DeleteTableColumnCommandName = "DeleteTableColumnCommand";

        public const string DeleteTableRowCommandName = "DeleteTableRowCommand";

        public const string DeleteTableCommandName = "DeleteTableCommand";

        public const string CutCommandName = "CutCommand";

        public const string InsertTextCommandName = "InsertTextCommand";

        public const string PasteCommandName = "PasteCommand";

        public const string UndoCommandName = "UndoCommand";

        public const string RedoCommandName = "RedoCommand";

        public const string AcceptRevisionCommandName = "AcceptRevisionCommand";

        public const string AcceptAllRevisionsCommandName = "AcceptAllRevisionsCommand";

        public const string RejectRevisionCommandName = "RejectRevisionCommand";

        public const string RejectAllRevisionsCommandName = "RejectAllRevisionsCommand";

        public const string GoToPreviousRevisionCommandName = "GoToPreviousRevisionCommand";

        public const string GoToNextRevisionCommandName = "GoToNextRevisionCommand";

        /// <summary>
        /// Tab forward, tab backward and field update are the three named commands left out of
        /// SynchronizationRequiredCommandNames.
        /// </summary>
        public const string TabForwardCommandName = "TabForwardCommand";

        public const string TabBackwardCommandName = "TabBackwardCommand";

        public const string UpdateFieldCommandName = "UpdateFieldCommand";

        /// <summary>
        /// Holds seventeen of the twenty names: every delete, cut, insert, paste, undo and redo
        /// command and every revision command, including revision navigation. A new command counts
        /// as needing synchronization only once it is added here.
        /// </summary>
        public static ISet<string> SynchronizationRequiredCommandNames = new HashSet<string>(new[]
        {
            DeleteCommandName,
            DeleteRangeCommandName,
            DeleteTableCellCommandName,
            DeleteTableColumnCommandName,
            DeleteTableRowCommandName,
            DeleteTableCommandName,
            CutCommandName,
            InsertTextCommandName,
            PasteCommandName,
            UndoCommandName,
            RedoCommandName,
            AcceptRevisionCommandName,
            AcceptAllRevisionsCommandName,
            RejectRevisionCommandName,
            RejectAllRevisionsCommandName,
            GoToPreviousRevisionCommandName,
            GoToNextRevisionCommandName
        });
    }
}
