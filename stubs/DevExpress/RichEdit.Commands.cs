// Stands in for DevExpress RichEdit's editor commands (DevExpress.XtraRichEdit.Commands and
// .Commands.Internal) that the program's own commands derive from. Each keeps its control and its
// id; executing one runs the begin and end notices around an empty core, since there is no engine
// here to edit the document.
using System;
using DevExpress.Utils.Commands;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit.Commands
{
    /// <summary>Names an editor command.</summary>
    public struct RichEditCommandId : IEquatable<RichEditCommandId>
    {
        /// <summary>
        /// Each id is compared and hashed only by this number, so two ids are equal exactly when
        /// their numbers match. Here the numbers run from 0 in alphabetical order of the names
        /// below and cover only part of the library's ids, so a raw number need not mean the same
        /// command as in DevExpress; compare through the named fields, not through stored integers.
        /// </summary>
        private readonly int _value;

        public RichEditCommandId(int value)
        {
            _value = value;
        }

        public bool Equals(RichEditCommandId other) => _value == other._value;
        public override bool Equals(object obj) => obj is RichEditCommandId other && Equals(other);
        public override int GetHashCode() => _value;
        public static bool operator ==(RichEditCommandId a, RichEditCommandId b) => a._value == b._value;
        public static bool operator !=(RichEditCommandId a, RichEditCommandId b) => a._value != b._value;

        public static readonly RichEditCommandId None = new RichEditCommandId(0);
        public static readonly RichEditCommandId AcceptAllChanges = new RichEditCommandId(1);
        public static readonly RichEditCommandId AcceptAllChangesAndStopTracking = new RichEditCommandId(2);
        public static readonly RichEditCommandId AcceptAllChangesShown = new RichEditCommandId(3);
        public static readonly RichEditCommandId AcceptAndMoveToNextChange = new RichEditCommandId(4);
        public static readonly RichEditCommandId AcceptChange = new RichEditCommandId(5);
        public static readonly RichEditCommandId AcceptCurrentChange = new RichEditCommandId(6);
        public static readonly RichEditCommandId AddParagraphsToTableOfContents = new RichEditCommandId(7);
        public static readonly RichEditCommandId BackSpaceKey = new RichEditCommandId(8);
        public static readonly RichEditCommandId ChangeDisplayForReviewMode = new RichEditCommandId(9);
        public static readonly RichEditCommandId ChangePageColor = new RichEditCommandId(10);
        public static readonly RichEditCommandId ChangeSectionPageMargins = new RichEditCommandId(11);
        public static readonly RichEditCommandId ChangeSectionPageOrientation = new RichEditCommandId(12);
        public static readonly RichEditCommandId ClearUndo = new RichEditCommandId(13);
        public static readonly RichEditCommandId ClosePageHeaderFooter = new RichEditCommandId(14);
        public static readonly RichEditCommandId ConvertNote = new RichEditCommandId(15);
        public static readonly RichEditCommandId CreateBookmark = new RichEditCommandId(16);
        public static readonly RichEditCommandId CreateField = new RichEditCommandId(17);
        public static readonly RichEditCommandId CreateHyperlink = new RichEditCommandId(18);
        public static readonly RichEditCommandId CutSelection = new RichEditCommandId(19);
        public static readonly RichEditCommandId Delete = new RichEditCommandId(20);
        public static readonly RichEditCommandId DeleteAllComments = new RichEditCommandId(21);
        public static readonly RichEditCommandId DeleteAllCommentsShown = new RichEditCommandId(22);
        public static readonly RichEditCommandId DeleteNonEmptySelection = new RichEditCommandId(23);
        public static readonly RichEditCommandId DeleteOneComment = new RichEditCommandId(24);
        public static readonly RichEditCommandId DeleteOneCommentContentMenu = new RichEditCommandId(25);
        public static readonly RichEditCommandId DeleteRepeatedWord = new RichEditCommandId(26);
        public static readonly RichEditCommandId DeleteTable = new RichEditCommandId(27);
        public static readonly RichEditCommandId DeleteTableColumns = new RichEditCommandId(28);
        public static readonly RichEditCommandId DeleteTableColumnsMenuItem = new RichEditCommandId(29);
        public static readonly RichEditCommandId DeleteTableRows = new RichEditCommandId(30);
        public static readonly RichEditCommandId DeleteTableRowsMenuItem = new RichEditCommandId(31);
        public static readonly RichEditCommandId DeleteTableStyle = new RichEditCommandId(32);
        public static readonly RichEditCommandId DeleteWord = new RichEditCommandId(33);
        public static readonly RichEditCommandId DeleteWordBack = new RichEditCommandId(34);
        public static readonly RichEditCommandId DragCopyContent = new RichEditCommandId(35);
        public static readonly RichEditCommandId DragCopyExternalContent = new RichEditCommandId(36);
        public static readonly RichEditCommandId DragMoveContent = new RichEditCommandId(37);
        public static readonly RichEditCommandId EditHyperlink = new RichEditCommandId(38);
        public static readonly RichEditCommandId EditPageFooter = new RichEditCommandId(39);
        public static readonly RichEditCommandId EditPageHeader = new RichEditCommandId(40);
        public static readonly RichEditCommandId EnterKey = new RichEditCommandId(41);
        public static readonly RichEditCommandId FirstDataRecord = new RichEditCommandId(42);
        public static readonly RichEditCommandId ImeUndo = new RichEditCommandId(43);
        public static readonly RichEditCommandId InnerReplace = new RichEditCommandId(44);
        public static readonly RichEditCommandId InsertBreak = new RichEditCommandId(45);
        public static readonly RichEditCommandId InsertColumnBreak = new RichEditCommandId(46);
        public static readonly RichEditCommandId InsertCopyrightSymbol = new RichEditCommandId(47);
        public static readonly RichEditCommandId InsertEllipsis = new RichEditCommandId(48);
        public static readonly RichEditCommandId InsertEmDash = new RichEditCommandId(49);
        public static readonly RichEditCommandId InsertEnDash = new RichEditCommandId(50);
        public static readonly RichEditCommandId InsertEndnote = new RichEditCommandId(51);
        public static readonly RichEditCommandId InsertEquationsCaption = new RichEditCommandId(52);
        public static readonly RichEditCommandId InsertFiguresCaption = new RichEditCommandId(53);
        public static readonly RichEditCommandId InsertFloatingPicture = new RichEditCommandId(54);
        public static readonly RichEditCommandId InsertFootnote = new RichEditCommandId(55);
        public static readonly RichEditCommandId InsertHyphen = new RichEditCommandId(56);
        public static readonly RichEditCommandId InsertLineBreak = new RichEditCommandId(57);
        public static readonly RichEditCommandId InsertNonBreakingHyphen = new RichEditCommandId(58);
        public static readonly RichEditCommandId InsertNonBreakingSpace = new RichEditCommandId(59);
        public static readonly RichEditCommandId InsertObject = new RichEditCommandId(60);
        public static readonly RichEditCommandId InsertPageBreak = new RichEditCommandId(61);
        public static readonly RichEditCommandId InsertPageCountField = new RichEditCommandId(62);
        public static readonly RichEditCommandId InsertPageNumberField = new RichEditCommandId(63);
        public static readonly RichEditCommandId InsertParagraph = new RichEditCommandId(64);
        public static readonly RichEditCommandId InsertPicture = new RichEditCommandId(65);
        public static readonly RichEditCommandId InsertPictureInner = new RichEditCommandId(66);
        public static readonly RichEditCommandId InsertRegisteredTrademarkSymbol = new RichEditCommandId(67);
        public static readonly RichEditCommandId InsertSectionBreakContinuous = new RichEditCommandId(68);
        public static readonly RichEditCommandId InsertSectionBreakEvenPage = new RichEditCommandId(69);
        public static readonly RichEditCommandId InsertSectionBreakNextPage = new RichEditCommandId(70);
        public static readonly RichEditCommandId InsertSectionBreakOddPage = new RichEditCommandId(71);
        public static readonly RichEditCommandId InsertSymbol = new RichEditCommandId(72);
        public static readonly RichEditCommandId InsertTab = new RichEditCommandId(73);
        public static readonly RichEditCommandId InsertTable = new RichEditCommandId(74);
        public static readonly RichEditCommandId InsertTableColumnToTheLeft = new RichEditCommandId(75);
        public static readonly RichEditCommandId InsertTableColumnToTheRight = new RichEditCommandId(76);
        public static readonly RichEditCommandId InsertTableInner = new RichEditCommandId(77);
        public static readonly RichEditCommandId InsertTableOfContents = new RichEditCommandId(78);
        public static readonly RichEditCommandId InsertTableOfEquations = new RichEditCommandId(79);
        public static readonly RichEditCommandId InsertTableOfFigures = new RichEditCommandId(80);
        public static readonly RichEditCommandId InsertTableOfTables = new RichEditCommandId(81);
        public static readonly RichEditCommandId InsertTableRowAbove = new RichEditCommandId(82);
        public static readonly RichEditCommandId InsertTableRowBelow = new RichEditCommandId(83);
        public static readonly RichEditCommandId InsertTablesCaption = new RichEditCommandId(84);
        public static readonly RichEditCommandId InsertText = new RichEditCommandId(85);
        public static readonly RichEditCommandId InsertTextBox = new RichEditCommandId(86);
        public static readonly RichEditCommandId InsertTrademarkSymbol = new RichEditCommandId(87);
        public static readonly RichEditCommandId LastDataRecord = new RichEditCommandId(88);
        public static readonly RichEditCommandId MergeTableCells = new RichEditCommandId(89);
        public static readonly RichEditCommandId MergeTableElement = new RichEditCommandId(90);
        public static readonly RichEditCommandId ModifyTableStyle = new RichEditCommandId(91);
        public static readonly RichEditCommandId NewComment = new RichEditCommandId(92);
        public static readonly RichEditCommandId NewCommentContentMenu = new RichEditCommandId(93);
        public static readonly RichEditCommandId NewTableStyle = new RichEditCommandId(94);
        public static readonly RichEditCommandId NextChange = new RichEditCommandId(95);
        public static readonly RichEditCommandId OvertypeText = new RichEditCommandId(96);
        public static readonly RichEditCommandId PasteSelection = new RichEditCommandId(97);
        public static readonly RichEditCommandId PreviousChange = new RichEditCommandId(98);
        public static readonly RichEditCommandId Redo = new RichEditCommandId(99);
        public static readonly RichEditCommandId RejectAllChanges = new RichEditCommandId(100);
        public static readonly RichEditCommandId RejectAllChangesAndStopTracking = new RichEditCommandId(101);
        public static readonly RichEditCommandId RejectAllChangesShown = new RichEditCommandId(102);
        public static readonly RichEditCommandId RejectAndMoveToNextChange = new RichEditCommandId(103);
        public static readonly RichEditCommandId RejectChange = new RichEditCommandId(104);
        public static readonly RichEditCommandId RejectCurrentChange = new RichEditCommandId(105);
        public static readonly RichEditCommandId RemoveHyperlink = new RichEditCommandId(106);
        public static readonly RichEditCommandId Replace = new RichEditCommandId(107);
        public static readonly RichEditCommandId ReplaceAllForward = new RichEditCommandId(108);
        public static readonly RichEditCommandId ReplaceForward = new RichEditCommandId(109);
        public static readonly RichEditCommandId ReplaceMisspelling = new RichEditCommandId(110);
        public static readonly RichEditCommandId ResetMerging = new RichEditCommandId(111);
        public static readonly RichEditCommandId SelectTableColumns = new RichEditCommandId(112);
        public static readonly RichEditCommandId SetLandscapePageOrientation = new RichEditCommandId(113);
        public static readonly RichEditCommandId SetModerateSectionPageMargins = new RichEditCommandId(114);
        public static readonly RichEditCommandId SetNarrowSectionPageMargins = new RichEditCommandId(115);
        public static readonly RichEditCommandId SetNormalSectionPageMargins = new RichEditCommandId(116);
        public static readonly RichEditCommandId SetPortraitPageOrientation = new RichEditCommandId(117);
        public static readonly RichEditCommandId SetWideSectionPageMargins = new RichEditCommandId(118);
        public static readonly RichEditCommandId ShowAllFieldCodes = new RichEditCommandId(119);
        public static readonly RichEditCommandId ShowAllFieldResults = new RichEditCommandId(120);
        public static readonly RichEditCommandId ShowDeleteTableCellsForm = new RichEditCommandId(121);
        public static readonly RichEditCommandId ShowDeleteTableCellsFormMenuItem = new RichEditCommandId(122);
        public static readonly RichEditCommandId ShowDocumentPropertiesForm = new RichEditCommandId(123);
        public static readonly RichEditCommandId ShowEditStyleForm = new RichEditCommandId(124);
        public static readonly RichEditCommandId ShowFontForm = new RichEditCommandId(125);
        public static readonly RichEditCommandId ShowHyperlinkForm = new RichEditCommandId(126);
        public static readonly RichEditCommandId ShowInsertMergeFieldForm = new RichEditCommandId(127);
        public static readonly RichEditCommandId ShowInsertTableCellsForm = new RichEditCommandId(128);
        public static readonly RichEditCommandId ShowNote = new RichEditCommandId(129);
        public static readonly RichEditCommandId ShowNotes = new RichEditCommandId(130);
        public static readonly RichEditCommandId ShowNotesForm = new RichEditCommandId(131);
        public static readonly RichEditCommandId ShowNumberingListForm = new RichEditCommandId(132);
        public static readonly RichEditCommandId ShowPageMarginsSetupForm = new RichEditCommandId(133);
        public static readonly RichEditCommandId ShowParagraphForm = new RichEditCommandId(134);
        public static readonly RichEditCommandId ShowPasteSpecialForm = new RichEditCommandId(135);
        public static readonly RichEditCommandId ShowReviewingPane = new RichEditCommandId(136);
        public static readonly RichEditCommandId ShowSplitTableCellsForm = new RichEditCommandId(137);
        public static readonly RichEditCommandId ShowSplitTableCellsFormMenuItem = new RichEditCommandId(138);
        public static readonly RichEditCommandId ShowSymbolForm = new RichEditCommandId(139);
        public static readonly RichEditCommandId ShowTOCForm = new RichEditCommandId(140);
        public static readonly RichEditCommandId ShowTableOptionsForm = new RichEditCommandId(141);
        public static readonly RichEditCommandId ShowTablePropertiesForm = new RichEditCommandId(142);
        public static readonly RichEditCommandId ShowTablePropertiesFormMenuItem = new RichEditCommandId(143);
        public static readonly RichEditCommandId SplitTable = new RichEditCommandId(144);
        public static readonly RichEditCommandId TabKey = new RichEditCommandId(145);
        public static readonly RichEditCommandId ToolsHeaderFooterCommandGroup = new RichEditCommandId(146);
        public static readonly RichEditCommandId ToolsTableCommandGroup = new RichEditCommandId(147);
        public static readonly RichEditCommandId Undo = new RichEditCommandId(148);
        public static readonly RichEditCommandId UpdateField = new RichEditCommandId(149);
        public static readonly RichEditCommandId UpdateFields = new RichEditCommandId(150);
        public static readonly RichEditCommandId UpdateTableOfContents = new RichEditCommandId(151);
        public static readonly RichEditCommandId UpdateTableOfFigures = new RichEditCommandId(152);
        public static readonly RichEditCommandId ViewComments = new RichEditCommandId(153);
    }

    /// <summary>The base of the editor's commands: it works on the control it was made for.</summary>
    public abstract class RichEditCommand : ControlCommand<IRichEditControl, RichEditCommandId>
    {
        protected RichEditCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.None;

        protected DevExpress.XtraRichEdit.Model.DocumentModel DocumentModel => Control?.DocumentModel;
    }

    public abstract class RichEditMenuItemSimpleCommand : RichEditCommand
    {
        protected RichEditMenuItemSimpleCommand(IRichEditControl control) : base(control)
        {
        }
    }

    public enum TableCellOperation
    {
        ShiftToTheHorizontally,
        ShiftToTheVertically,
        RowOperation,
        ColumnOperation
    }

    /// <summary>What the insert and delete cells forms hand back.</summary>
    public class TableCellsParameters
    {
        public TableCellOperation CellOperation { get; set; }
    }

    public abstract class ShowInsertDeleteTableCellsFormCommandBase : RichEditMenuItemSimpleCommand
    {
        protected ShowInsertDeleteTableCellsFormCommandBase(IRichEditControl control) : base(control)
        {
        }

        /// <summary>
        /// This callback ignores both arguments and does nothing in this stub, so choosing an
        /// operation on the insert or delete cells form changes nothing here. In DevExpress, the
        /// form commands act on the CellOperation that comes back in the parameters.
        /// </summary>
        protected virtual void ShowInsertDeleteTableCellsFormCallback(TableCellsParameters parameters, object callbackData)
        {
        }
    }

    public class ShowTableStyleFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowTableStyleFormCommand(IRichEditControl control) : base(control)
        {
        }

        public ShowTableStyleFormCommand(IRichEditControl control, DevExpress.XtraRichEdit.Model.TableStyle style) : base(control)
        {
            Style = style;
        }

        public DevExpress.XtraRichEdit.Model.TableStyle Style { get; }

        public override RichEditCommandId Id => RichEditCommandId.ModifyTableStyle;
    }

    public class AcceptAllChangesAndStopTracking : RichEditMenuItemSimpleCommand
    {
        public AcceptAllChangesAndStopTracking(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AcceptAllChangesAndStopTracking;
    }

    public class AcceptAllChangesCommand : RichEditMenuItemSimpleCommand
    {
        public AcceptAllChangesCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AcceptAllChanges;
    }

    public class AcceptAllChangesShownCommand : RichEditMenuItemSimpleCommand
    {
        public AcceptAllChangesShownCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AcceptAllChangesShown;
    }

    public class AcceptAndMoveToNextChangeCommand : RichEditMenuItemSimpleCommand
    {
        public AcceptAndMoveToNextChangeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AcceptAndMoveToNextChange;
    }

    public class AcceptBarItemCommand : RichEditMenuItemSimpleCommand
    {
        public AcceptBarItemCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AcceptChange;
    }

    public class AcceptCurrentChangeCommand : RichEditMenuItemSimpleCommand
    {
        public AcceptCurrentChangeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AcceptCurrentChange;
    }

    public class AddParagraphsToTableOfContentsCommand : RichEditMenuItemSimpleCommand
    {
        public AddParagraphsToTableOfContentsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.AddParagraphsToTableOfContents;
    }

    public class BackSpaceKeyCommand : RichEditMenuItemSimpleCommand
    {
        public BackSpaceKeyCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.BackSpaceKey;
    }

    public class ChangeDisplayForReviewModeCommand : RichEditMenuItemSimpleCommand
    {
        public ChangeDisplayForReviewModeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ChangeDisplayForReviewMode;
    }

    public class ChangePageColorCommand : RichEditMenuItemSimpleCommand
    {
        public ChangePageColorCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ChangePageColor;
    }

    public class ChangeSectionPageMarginsCommand : RichEditMenuItemSimpleCommand
    {
        public ChangeSectionPageMarginsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ChangeSectionPageMargins;
    }

    public class ChangeSectionPageOrientationCommand : RichEditMenuItemSimpleCommand
    {
        public ChangeSectionPageOrientationCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ChangeSectionPageOrientation;
    }

    public class ClearUndoCommand : RichEditMenuItemSimpleCommand
    {
        public ClearUndoCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ClearUndo;
    }

    public class ClosePageHeaderFooterCommand : RichEditMenuItemSimpleCommand
    {
        public ClosePageHeaderFooterCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ClosePageHeaderFooter;
    }

    public class ConvertNoteCommand : RichEditMenuItemSimpleCommand
    {
        public ConvertNoteCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ConvertNote;
    }

    public class CreateBookmarkCommand : RichEditMenuItemSimpleCommand
    {
        public CreateBookmarkCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.CreateBookmark;
    }

    public class CreateFieldCommand : RichEditMenuItemSimpleCommand
    {
        public CreateFieldCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.CreateField;
    }

    public class CreateHyperlinkCommand : RichEditMenuItemSimpleCommand
    {
        public CreateHyperlinkCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.CreateHyperlink;
    }

    public class CutSelectionCommand : RichEditMenuItemSimpleCommand
    {
        public CutSelectionCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.CutSelection;
    }

    public class DeleteAllCommentsCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteAllCommentsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteAllComments;
    }

    public class DeleteAllCommentsShownCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteAllCommentsShownCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteAllCommentsShown;
    }

    public class DeleteCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.Delete;
    }

    public class DeleteOneCommentCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteOneCommentCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteOneComment;
    }

    public class DeleteOneCommentContentMenuCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteOneCommentContentMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteOneCommentContentMenu;
    }

    public class DeleteRepeatedWordCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteRepeatedWordCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteRepeatedWord;
    }

    public class DeleteTableColumnsCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteTableColumnsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteTableColumns;
    }

    public class DeleteTableColumnsMenuCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteTableColumnsMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteTableColumnsMenuItem;
    }

    public class DeleteTableCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteTableCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteTable;
    }

    public class DeleteTableRowsCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteTableRowsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteTableRows;
    }

    public class DeleteTableRowsMenuCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteTableRowsMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteTableRowsMenuItem;
    }

    public class DeleteTableStyleCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteTableStyleCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteTableStyle;
    }

    public class DeleteWordBackCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteWordBackCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteWordBack;
    }

    public class DeleteWordCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteWordCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteWord;
    }

    public class DragCopyContentCommand : RichEditMenuItemSimpleCommand
    {
        public DragCopyContentCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DragCopyContent;

        /// <summary>Where the dragged content would drop; null while nothing is dragged.</summary>
        public DevExpress.XtraRichEdit.Layout.DocumentModelPosition Position { get; set; }
    }

    public class DragCopyExternalContentCommand : RichEditMenuItemSimpleCommand
    {
        public DragCopyExternalContentCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DragCopyExternalContent;

        /// <summary>Where the dragged content would drop; null while nothing is dragged.</summary>
        public DevExpress.XtraRichEdit.Layout.DocumentModelPosition Position { get; set; }
    }

    public class DragMoveContentCommand : RichEditMenuItemSimpleCommand
    {
        public DragMoveContentCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DragMoveContent;

        /// <summary>Where the dragged content would drop; null while nothing is dragged.</summary>
        public DevExpress.XtraRichEdit.Layout.DocumentModelPosition Position { get; set; }
    }

    public class EditHyperlinkCommand : RichEditMenuItemSimpleCommand
    {
        public EditHyperlinkCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.EditHyperlink;
    }

    public class EditPageFooterCommand : RichEditMenuItemSimpleCommand
    {
        public EditPageFooterCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.EditPageFooter;
    }

    public class EditPageHeaderCommand : RichEditMenuItemSimpleCommand
    {
        public EditPageHeaderCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.EditPageHeader;
    }

    public class EnterKeyCommand : RichEditMenuItemSimpleCommand
    {
        public EnterKeyCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.EnterKey;
    }

    public class FirstDataRecordCommand : RichEditMenuItemSimpleCommand
    {
        public FirstDataRecordCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.FirstDataRecord;
    }

    public class ImeUndoCommand : RichEditMenuItemSimpleCommand
    {
        public ImeUndoCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ImeUndo;
    }

    public class InsertBreakCommand : RichEditMenuItemSimpleCommand
    {
        public InsertBreakCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertBreak;
    }

    public class InsertColumnBreakCommand : RichEditMenuItemSimpleCommand
    {
        public InsertColumnBreakCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertColumnBreak;
    }

    public class InsertCopyrightSymbolCommand : RichEditMenuItemSimpleCommand
    {
        public InsertCopyrightSymbolCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertCopyrightSymbol;
    }

    public class InsertEllipsisCommand : RichEditMenuItemSimpleCommand
    {
        public InsertEllipsisCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertEllipsis;
    }

    public class InsertEmDashCommand : RichEditMenuItemSimpleCommand
    {
        public InsertEmDashCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertEmDash;
    }

    public class InsertEnDashCommand : RichEditMenuItemSimpleCommand
    {
        public InsertEnDashCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertEnDash;
    }

    public class InsertEndnoteCommand : RichEditMenuItemSimpleCommand
    {
        public InsertEndnoteCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertEndnote;
    }

    public class InsertEquationsCaptionCommand : RichEditMenuItemSimpleCommand
    {
        public InsertEquationsCaptionCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertEquationsCaption;
    }

    public class InsertFiguresCaptionCommand : RichEditMenuItemSimpleCommand
    {
        public InsertFiguresCaptionCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertFiguresCaption;
    }

    public class InsertFloatingObjectPictureCommand : RichEditMenuItemSimpleCommand
    {
        public InsertFloatingObjectPictureCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertFloatingPicture;
    }

    public class InsertFootnoteCommand : RichEditMenuItemSimpleCommand
    {
        public InsertFootnoteCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertFootnote;
    }

    public class InsertHyphenCommand : RichEditMenuItemSimpleCommand
    {
        public InsertHyphenCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertHyphen;
    }

    public class InsertLineBreakCommand : RichEditMenuItemSimpleCommand
    {
        public InsertLineBreakCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertLineBreak;
    }

    public class InsertNonBreakingHyphenCommand : RichEditMenuItemSimpleCommand
    {
        public InsertNonBreakingHyphenCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertNonBreakingHyphen;
    }

    public class InsertNonBreakingSpaceCommand : RichEditMenuItemSimpleCommand
    {
        public InsertNonBreakingSpaceCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertNonBreakingSpace;
    }

    public class InsertObjectCommand : RichEditMenuItemSimpleCommand
    {
        public InsertObjectCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertObject;
    }

    public class InsertPageBreakCommand : RichEditMenuItemSimpleCommand
    {
        public InsertPageBreakCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertPageBreak;
    }

    public class InsertPageCountFieldCommand : RichEditMenuItemSimpleCommand
    {
        public InsertPageCountFieldCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertPageCountField;
    }

    public class InsertPageNumberFieldCommand : RichEditMenuItemSimpleCommand
    {
        public InsertPageNumberFieldCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertPageNumberField;
    }

    public class InsertParagraphCommand : RichEditMenuItemSimpleCommand
    {
        public InsertParagraphCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertParagraph;
    }

    public class InsertPictureCommand : RichEditMenuItemSimpleCommand
    {
        public InsertPictureCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertPicture;
    }

    public class InsertPictureInnerCommand : RichEditMenuItemSimpleCommand
    {
        public InsertPictureInnerCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertPictureInner;
    }

    public class InsertRegisteredTrademarkSymbolCommand : RichEditMenuItemSimpleCommand
    {
        public InsertRegisteredTrademarkSymbolCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertRegisteredTrademarkSymbol;
    }

    public class InsertSectionBreakContinuousCommand : RichEditMenuItemSimpleCommand
    {
        public InsertSectionBreakContinuousCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertSectionBreakContinuous;
    }

    public class InsertSectionBreakEvenPageCommand : RichEditMenuItemSimpleCommand
    {
        public InsertSectionBreakEvenPageCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertSectionBreakEvenPage;
    }

    public class InsertSectionBreakNextPageCommand : RichEditMenuItemSimpleCommand
    {
        public InsertSectionBreakNextPageCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertSectionBreakNextPage;
    }

    public class InsertSectionBreakOddPageCommand : RichEditMenuItemSimpleCommand
    {
        public InsertSectionBreakOddPageCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertSectionBreakOddPage;
    }

    public class InsertSymbolCommand : RichEditMenuItemSimpleCommand
    {
        public InsertSymbolCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertSymbol;
    }

    public class InsertTabCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTabCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTab;
    }

    public class InsertTableColumnToTheLeftCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableColumnToTheLeftCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableColumnToTheLeft;
    }

    public class InsertTableColumnToTheRightCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableColumnToTheRightCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableColumnToTheRight;
    }

    public class InsertTableCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTable;
    }

    public class InsertTableInnerCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableInnerCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableInner;
    }

    public class InsertTableOfContentsCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableOfContentsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableOfContents;
    }

    public class InsertTableOfEquationsCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableOfEquationsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableOfEquations;
    }

    public class InsertTableOfFiguresCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableOfFiguresCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableOfFigures;
    }

    public class InsertTableOfTablesCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableOfTablesCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableOfTables;
    }

    public class InsertTableRowAboveCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableRowAboveCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableRowAbove;
    }

    public class InsertTableRowBelowCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTableRowBelowCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTableRowBelow;
    }

    public class InsertTablesCaptionCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTablesCaptionCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTablesCaption;
    }

    public class InsertTextBoxCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTextBoxCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTextBox;
    }

    public class InsertTextCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTextCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertText;
    }

    public class InsertTrademarkSymbolCommand : RichEditMenuItemSimpleCommand
    {
        public InsertTrademarkSymbolCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InsertTrademarkSymbol;
    }

    public class LastDataRecordCommand : RichEditMenuItemSimpleCommand
    {
        public LastDataRecordCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.LastDataRecord;
    }

    public class MergeTableCellsCommand : RichEditMenuItemSimpleCommand
    {
        public MergeTableCellsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.MergeTableCells;
    }

    public class MergeTableElementMenuCommand : RichEditMenuItemSimpleCommand
    {
        public MergeTableElementMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.MergeTableElement;
    }

    public class NewCommentCommand : RichEditMenuItemSimpleCommand
    {
        public NewCommentCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.NewComment;
    }

    public class NewCommentContentMenuCommand : RichEditMenuItemSimpleCommand
    {
        public NewCommentContentMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.NewCommentContentMenu;
    }

    public class NewTableStyleCommand : RichEditMenuItemSimpleCommand
    {
        public NewTableStyleCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.NewTableStyle;
    }

    public class NextChangeCommand : RichEditMenuItemSimpleCommand
    {
        public NextChangeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.NextChange;
    }

    public class OvertypeTextCommand : RichEditMenuItemSimpleCommand
    {
        public OvertypeTextCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.OvertypeText;
    }

    public class PasteSelectionCommand : RichEditMenuItemSimpleCommand
    {
        public PasteSelectionCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.PasteSelection;
    }

    public class PrevChangeCommand : RichEditMenuItemSimpleCommand
    {
        public PrevChangeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.PreviousChange;
    }

    public class RedoCommand : RichEditMenuItemSimpleCommand
    {
        public RedoCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.Redo;

        protected bool CanPerformHistoryOperation(DevExpress.XtraRichEdit.Model.DocumentHistory history) => history != null && history.CanRedo;
    }

    public class RejectAllChangesAndStopTracking : RichEditMenuItemSimpleCommand
    {
        public RejectAllChangesAndStopTracking(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RejectAllChangesAndStopTracking;
    }

    public class RejectAllChangesCommand : RichEditMenuItemSimpleCommand
    {
        public RejectAllChangesCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RejectAllChanges;
    }

    public class RejectAllChangesShownCommand : RichEditMenuItemSimpleCommand
    {
        public RejectAllChangesShownCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RejectAllChangesShown;
    }

    public class RejectAndMoveToNextChangeCommand : RichEditMenuItemSimpleCommand
    {
        public RejectAndMoveToNextChangeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RejectAndMoveToNextChange;
    }

    public class RejectBarItemCommand : RichEditMenuItemSimpleCommand
    {
        public RejectBarItemCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RejectChange;
    }

    public class RejectCurrentChangeCommand : RichEditMenuItemSimpleCommand
    {
        public RejectCurrentChangeCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RejectCurrentChange;
    }

    public class RemoveHyperlinkFieldCommand : RichEditMenuItemSimpleCommand
    {
        public RemoveHyperlinkFieldCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.RemoveHyperlink;
    }

    public class ReplaceAllForwardCommand : RichEditMenuItemSimpleCommand
    {
        public ReplaceAllForwardCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ReplaceAllForward;
    }

    public class ReplaceCommand : RichEditMenuItemSimpleCommand
    {
        public ReplaceCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.Replace;
    }

    public class ReplaceForwardCommand : RichEditMenuItemSimpleCommand
    {
        public ReplaceForwardCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ReplaceForward;
    }

    public class ReplaceInnerCommand : RichEditMenuItemSimpleCommand
    {
        public ReplaceInnerCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.InnerReplace;
    }

    public class ReplaceMisspellingCommand : RichEditMenuItemSimpleCommand
    {
        public ReplaceMisspellingCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ReplaceMisspelling;
    }

    public class ResetMergingCommand : RichEditMenuItemSimpleCommand
    {
        public ResetMergingCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ResetMerging;
    }

    public class SelectTableColumnsCommand : RichEditMenuItemSimpleCommand
    {
        public SelectTableColumnsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SelectTableColumns;
    }

    public class SetLandscapePageOrientationCommand : RichEditMenuItemSimpleCommand
    {
        public SetLandscapePageOrientationCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SetLandscapePageOrientation;
    }

    public class SetModerateSectionPageMarginsCommand : RichEditMenuItemSimpleCommand
    {
        public SetModerateSectionPageMarginsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SetModerateSectionPageMargins;
    }

    public class SetNarrowSectionPageMarginsCommand : RichEditMenuItemSimpleCommand
    {
        public SetNarrowSectionPageMarginsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SetNarrowSectionPageMargins;
    }

    public class SetNormalSectionPageMarginsCommand : RichEditMenuItemSimpleCommand
    {
        public SetNormalSectionPageMarginsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SetNormalSectionPageMargins;
    }

    public class SetPortraitPageOrientationCommand : RichEditMenuItemSimpleCommand
    {
        public SetPortraitPageOrientationCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SetPortraitPageOrientation;
    }

    public class SetWideSectionPageMarginsCommand : RichEditMenuItemSimpleCommand
    {
        public SetWideSectionPageMarginsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SetWideSectionPageMargins;
    }

    public class ShowAllFieldCodesCommand : RichEditMenuItemSimpleCommand
    {
        public ShowAllFieldCodesCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowAllFieldCodes;
    }

    public class ShowAllFieldResultsCommand : RichEditMenuItemSimpleCommand
    {
        public ShowAllFieldResultsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowAllFieldResults;
    }

    public class ShowDeleteTableCellsFormCommand : ShowInsertDeleteTableCellsFormCommandBase
    {
        public ShowDeleteTableCellsFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowDeleteTableCellsForm;
    }

    public class ShowDeleteTableCellsFormMenuCommand : ShowInsertDeleteTableCellsFormCommandBase
    {
        public ShowDeleteTableCellsFormMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowDeleteTableCellsFormMenuItem;
    }

    public class ShowDocumentPropertiesFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowDocumentPropertiesFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowDocumentPropertiesForm;
    }

    public class ShowEditStyleFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowEditStyleFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowEditStyleForm;
    }

    public class ShowFontFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowFontFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowFontForm;
    }

    public class ShowHyperlinkFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowHyperlinkFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowHyperlinkForm;
    }

    public class ShowInsertMergeFieldFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowInsertMergeFieldFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowInsertMergeFieldForm;
    }

    public class ShowInsertTableCellsFormCommand : ShowInsertDeleteTableCellsFormCommandBase
    {
        public ShowInsertTableCellsFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowInsertTableCellsForm;
    }

    public class ShowNoteCommand : RichEditMenuItemSimpleCommand
    {
        public ShowNoteCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowNote;
    }

    public class ShowNotesCommand : RichEditMenuItemSimpleCommand
    {
        public ShowNotesCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowNotes;
    }

    public class ShowNotesFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowNotesFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowNotesForm;
    }

    public class ShowNumberingListFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowNumberingListFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowNumberingListForm;
    }

    public class ShowPageMarginsSetupFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowPageMarginsSetupFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowPageMarginsSetupForm;
    }

    public class ShowParagraphFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowParagraphFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowParagraphForm;
    }

    public class ShowPasteSpecialFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowPasteSpecialFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowPasteSpecialForm;
    }

    public class ShowReviewingPaneCommand : RichEditMenuItemSimpleCommand
    {
        public ShowReviewingPaneCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowReviewingPane;
    }

    public class ShowSplitTableCellsFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowSplitTableCellsFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowSplitTableCellsForm;
    }

    public class ShowSplitTableCellsFormMenuCommand : RichEditMenuItemSimpleCommand
    {
        public ShowSplitTableCellsFormMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowSplitTableCellsFormMenuItem;
    }

    public class ShowSymbolFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowSymbolFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowSymbolForm;
    }

    public class ShowTOCFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowTOCFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowTOCForm;
    }

    public class ShowTableOptionsFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowTableOptionsFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowTableOptionsForm;
    }

    public class ShowTablePropertiesFormCommand : RichEditMenuItemSimpleCommand
    {
        public ShowTablePropertiesFormCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowTablePropertiesForm;
    }

    public class ShowTablePropertiesFormMenuCommand : RichEditMenuItemSimpleCommand
    {
        public ShowTablePropertiesFormMenuCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ShowTablePropertiesFormMenuItem;
    }

    public class SplitTableCommand : RichEditMenuItemSimpleCommand
    {
        public SplitTableCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.SplitTable;
    }

    public class TabKeyCommand : RichEditMenuItemSimpleCommand
    {
        public TabKeyCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.TabKey;
    }

    public class ToolsHeaderFooterCommandGroup : RichEditMenuItemSimpleCommand
    {
        public ToolsHeaderFooterCommandGroup(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ToolsHeaderFooterCommandGroup;
    }

    public class ToolsTableCommandGroup : RichEditMenuItemSimpleCommand
    {
        public ToolsTableCommandGroup(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ToolsTableCommandGroup;
    }

    public class UndoCommand : RichEditMenuItemSimpleCommand
    {
        public UndoCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.Undo;

        protected bool CanPerformHistoryOperation(DevExpress.XtraRichEdit.Model.DocumentHistory history) => history != null && history.CanUndo;
    }

    public class UpdateFieldCommand : RichEditMenuItemSimpleCommand
    {
        public UpdateFieldCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.UpdateField;
    }

    public class UpdateFieldsCommand : RichEditMenuItemSimpleCommand
    {
        public UpdateFieldsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.UpdateFields;
    }

    public class UpdateTableOfContentsCommand : RichEditMenuItemSimpleCommand
    {
        public UpdateTableOfContentsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.UpdateTableOfContents;
    }

    public class UpdateTableOfFiguresCommand : RichEditMenuItemSimpleCommand
    {
        public UpdateTableOfFiguresCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.UpdateTableOfFigures;
    }

    public class ViewCommentsCommand : RichEditMenuItemSimpleCommand
    {
        public ViewCommentsCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.ViewComments;
    }

}

namespace DevExpress.XtraRichEdit.Commands.Internal
{

    public class DeleteNonEmptySelectionCommand : RichEditMenuItemSimpleCommand
    {
        public DeleteNonEmptySelectionCommand(IRichEditControl control) : base(control)
        {
        }

        public override RichEditCommandId Id => RichEditCommandId.DeleteNonEmptySelection;
    }
}
