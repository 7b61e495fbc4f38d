/*
 * Picks the command object the rich edit control gets for each command id. CreateCommandById runs
 * a long chain of id checks. Each listed id gets a new Custom* command, and every other id goes to
 * the wrapped factory given to the constructor. The constructor checks and stores the editor and
 * five dependencies, and these readonly fields are the only state. Each call builds a fresh
 * command from them and keeps nothing between calls. Most commands get only the editor. The page
 * layout, drag, style, paste, page color, comment view, undo and redo commands also get the
 * services their constructors take.
 */
using System;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;
using GalveRia.Commands.OverrideInEditor;
using GalveRia.Commands.Style;
using EnsureThat;

namespace GalveRia.Commands
{
    /// <summary>
    /// Implements a custom command factory service that will redirect certain RE commands to custom versions.
    /// </summary>
    /// <seealso cref="DevExpress.XtraRichEdit.Services.IRichEditCommandFactoryService"/>
    internal sealed class CustomRichEditCommandFactoryService : IRichEditCommandFactoryService
    {
        /// <summary>
        /// Editor handed to every custom command this factory builds. Each branch of
        /// CreateCommandById passes it as the first constructor argument.
        /// </summary>
        private readonly global::DevExpress.Xpf.RichEdit.RichEditControl _editor;
        /// <summary>
        /// Wrapped factory that gets every id not matched by a branch in CreateCommandById. It is
        /// reached only on the last line of that method, and whatever it returns for those ids is
        /// returned unchanged.
        /// </summary>
        private readonly IRichEditCommandFactoryService _commandFactoryService;
        /// <summary>
        /// Passed to the page margin and orientation commands, the page margins setup form command,
        /// the three drag commands and the undo and redo commands. No other branch uses it.
        /// </summary>
        private readonly Services.Contracts.CurrentDocument.ICurrentDocumentService
            _currentDocumentService;
        /// <summary>
        /// Passed only to the page margin and orientation commands, the margins setup form command,
        /// and undo and redo. Wherever it is used it comes together with the current document
        /// service, but the drag commands get the current document service without it.
        /// </summary>
        private readonly DocumentSegments.Contracts.IRaSegmentHierarchyService
            _segmentHierarchyService;
        /// <summary>
        /// Passed to the edit style form, paste selection and paste special form commands, the new,
        /// modify and delete table style commands, and undo and redo.
        /// </summary>
        private readonly Services.Presentation.Contracts.IStylesSnapshotProcessor
            _stylesSnapshotProcessor;
        /// <summary>
        /// Passed only to the page color, view comments, undo and redo commands.
        /// </summary>
        private readonly Services.Presentation.Contracts.IReportOptionsSnapshotProcessor
            _reportOptionsSnapshotProcessor;

        /// <summary>
        /// All six dependencies are required. None is optional, and the constructor does no work
        /// beyond checking and storing them.
        /// </summary>
        public CustomRichEditCommandFactoryService(
            global::DevExpress.Xpf.RichEdit.RichEditControl editor,
            IRichEditCommandFactoryService commandFactoryService,
            Services.Contracts.CurrentDocument.ICurrentDocumentService currentDocumentService,
            DocumentSegments.Contracts.IRaSegmentHierarchyService segmentHierarchyService,
            Services.Presentation.Contracts.IStylesSnapshotProcessor stylesSnapshotProcessor,
            Services.Presentation.Contracts.IReportOptionsSnapshotProcessor
                reportOptionsSnapshotProcessor)
        {
            // Each argument is checked before any field is assigned, so a null anywhere makes the
            // constructor throw and no half-built factory is returned. The checks run in parameter
            // order, so when several arguments are null the exception names the first of them.
            EnsureThat.Ensure.That(editor, nameof(editor)).IsNotNull();
            EnsureThat.Ensure.That(commandFactoryService, nameof(commandFactoryService)).IsNotNull();
            EnsureThat.Ensure.That(currentDocumentService, nameof(currentDocumentService))
                .IsNotNull();
            EnsureThat.Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService))
                .IsNotNull();
            EnsureThat.Ensure.That(stylesSnapshotProcessor, nameof(stylesSnapshotProcessor))
                .IsNotNull();
            EnsureThat.Ensure.That(reportOptionsSnapshotProcessor,
                    nameof(reportOptionsSnapshotProcessor)).IsNotNull();

            // The fields are assigned only here and are readonly. Every command built later
            // therefore sees the same editor and services for the whole life of this factory.
            _editor = editor;
            _commandFactoryService = commandFactoryService;
            _currentDocumentService = currentDocumentService;
            _segmentHierarchyService = segmentHierarchyService;
            _stylesSnapshotProcessor = stylesSnapshotProcessor;
            _reportOptionsSnapshotProcessor = reportOptionsSnapshotProcessor;
        }

        /// <summary>
        /// Interface member through which commands are requested. It adds nothing and forwards to
        /// CreateCommandById, so every rule about which id gets which command lives there. Nothing
        /// is cached: two calls with the same id return two separate command objects.
        /// </summary>
        public RichEditCommand CreateCommand(RichEditCommandId id)
        {
            return CreateCommandById(id);
        }
        
        /// <summary>
        /// Tests id against each overridden command id in turn and returns at the first match.
        /// Because the first match returns, a second branch added for an id that is already listed
        /// would never run. Example: Undo fails every check above its branch and then gets
        /// CustomUndoCommand built with five arguments. An id with no branch fails every check and
        /// falls through to the wrapped factory on the last line.
        /// </summary>
        private RichEditCommand CreateCommandById(RichEditCommandId id)
        {
            // The edit style form gets the styles snapshot processor as well as the editor. So do
            // the paste branches and the new, modify and delete table style branches further down.
            if (id == RichEditCommandId.ShowEditStyleForm)
            {
                return new CustomShowEditStyleFormCommand(_editor, _stylesSnapshotProcessor);
            }
            // The six accept ids here and the six reject ids further down each map one to one to
            // their own custom command type, and all twelve branches take only the editor.
            if (id == RichEditCommandId.AcceptAllChanges)
            {
                return new CustomAcceptAllChangesCommand(_editor);
            }
            if (id == RichEditCommandId.AcceptAllChangesAndStopTracking)
            {
                return new CustomAcceptAllChangesAndStopTrackingCommand(_editor);
            }
            if (id == RichEditCommandId.AcceptAllChangesShown)
            {
                return new CustomAcceptAllChangesShownCommand(_editor);
            }
            if (id == RichEditCommandId.AcceptAndMoveToNextChange)
            {
                return new CustomAcceptAndMoveToNextChangeCommand(_editor);
            }
            if (id == RichEditCommandId.AcceptChange)
            {
                return new CustomAcceptChangeCommand(_editor);
            }
            if (id == RichEditCommandId.AcceptCurrentChange)
            {
                return new CustomAcceptCurrentChangeCommand(_editor);
            }
            if (id == RichEditCommandId.AddParagraphsToTableOfContents)
            {
                return new CustomAddParagraphsToTableOfContentsCommand(_editor);
            }
            // Keyboard ids are overridden here too: BackSpaceKey, EnterKey and TabKey each map to
            // a custom type. Whenever these ids are requested from this factory, the custom types
            // run in place of what the wrapped factory would give.
            if (id == RichEditCommandId.BackSpaceKey)
            {
                return new CustomBackSpaceKeyCommand(_editor);
            }
            if (id == RichEditCommandId.ChangeDisplayForReviewMode)
            {
                return new CustomChangeDisplayForReviewModeCommand(_editor);
            }
            // Outside undo and redo, only this branch and ViewComments pass the report options
            // snapshot processor besides the editor.
            if (id == RichEditCommandId.ChangePageColor)
            {
                return new CustomChangePageColorCommand(_editor, _reportOptionsSnapshotProcessor);
            }
            // The margin and orientation commands all get the same three arguments in the same
            // order: editor, current document service, segment hierarchy service. This covers the
            // Set...Margins and Set...Orientation presets below and the margins setup form.
            if (id == RichEditCommandId.ChangeSectionPageMargins)
            {
                return new CustomChangeSectionPageMarginsCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.ChangeSectionPageOrientation)
            {
                return new CustomChangeSectionPageOrientationCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            // ClearUndo, ImeUndo, Undo and Redo are all overridden, each with its own custom type.
            // Only Undo and Redo take more than the editor.
            if (id == RichEditCommandId.ClearUndo)
            {
                return new CustomClearUndoCommand(_editor);
            }
            if (id == RichEditCommandId.ClosePageHeaderFooter)
            {
                return new CustomClosePageHeaderFooterCommand(_editor);
            }
            if (id == RichEditCommandId.ConvertNote)
            {
                return new CustomConvertNoteCommand(_editor);
            }
            if (id == RichEditCommandId.CreateBookmark)
            {
                return new CustomCreateBookmarkCommand(_editor);
            }
            if (id == RichEditCommandId.CreateField)
            {
                return new CustomCreateFieldCommand(_editor);
            }
            if (id == RichEditCommandId.CreateHyperlink)
            {
                return new CustomCreateHyperlinkCommand(_editor);
            }
            // The deletion ids from here down take the editor only: cut, delete, delete word, and
            // table, row and column deletion. The menu item ids, such as
            // DeleteTableColumnsMenuItem, map to separate ...MenuCommand types and do not share
            // the type used for the plain id.
            if (id == RichEditCommandId.CutSelection)
            {
                return new CustomCutSelectionCommand(_editor);
            }
            if (id == RichEditCommandId.Delete)
            {
                return new CustomDeleteCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteAllComments)
            {
                return new CustomDeleteAllCommentsCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteAllCommentsShown)
            {
                return new CustomDeleteAllCommentsShownCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteNonEmptySelection)
            {
                return new CustomDeleteNonEmptySelectionCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteOneComment)
            {
                return new CustomDeleteOneCommentCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteOneCommentContentMenu)
            {
                return new CustomDeleteOneCommentContentMenuCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteRepeatedWord)
            {
                return new CustomDeleteRepeatedWordCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteTable)
            {
                return new CustomDeleteTableCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteTableColumns)
            {
                return new CustomDeleteTableColumnsCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteTableColumnsMenuItem)
            {
                return new CustomDeleteTableColumnsMenuCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteTableRows)
            {
                return new CustomDeleteTableRowsCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteTableRowsMenuItem)
            {
                return new CustomDeleteTableRowsMenuCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteWord)
            {
                return new CustomDeleteWordCommand(_editor);
            }
            if (id == RichEditCommandId.DeleteWordBack)
            {
                return new CustomDeleteWordBackCommand(_editor);
            }
            // The three drag ids pass the current document service but not the segment hierarchy
            // service, unlike the page layout branches.
            if (id == RichEditCommandId.DragCopyContent)
            {
                return new CustomDragCopyContentCommand(_editor, _currentDocumentService);
            }
            if (id == RichEditCommandId.DragCopyExternalContent)
            {
                return new CustomDragCopyExternalContentCommand(_editor, _currentDocumentService);
            }
            if (id == RichEditCommandId.DragMoveContent)
            {
                return new CustomDragMoveContentCommand(_editor, _currentDocumentService);
            }
            if (id == RichEditCommandId.EditHyperlink)
            {
                return new CustomEditHyperlinkCommand(_editor);
            }
            if (id == RichEditCommandId.EditPageFooter)
            {
                return new CustomEditPageFooterCommand(_editor);
            }
            if (id == RichEditCommandId.EditPageHeader)
            {
                return new CustomEditPageHeaderCommand(_editor);
            }
            if (id == RichEditCommandId.EnterKey)
            {
                return new CustomEnterKeyCommand(_editor);
            }
            if (id == RichEditCommandId.FirstDataRecord)
            {
                return new CustomFirstDataRecordCommand(_editor);
            }
            if (id == RichEditCommandId.ImeUndo)
            {
                return new CustomImeUndoCommand(_editor);
            }
            if (id == RichEditCommandId.InnerReplace)
            {
                return new CustomInnerReplaceCommand(_editor);
            }
            // InsertBreak, InsertColumnBreak, InsertPageBreak and the four section break ids below
            // are separate ids. Each is matched on its own and builds its own type.
            if (id == RichEditCommandId.InsertBreak)
            {
                return new CustomInsertBreakCommand(_editor);
            }
            if (id == RichEditCommandId.InsertColumnBreak)
            {
                return new CustomInsertColumnBreakCommand(_editor);
            }
            if (id == RichEditCommandId.InsertCopyrightSymbol)
            {
                return new CustomInsertCopyrightSymbolCommand(_editor);
            }
            if (id == RichEditCommandId.InsertEllipsis)
            {
                return new CustomInsertEllipsisCommand(_editor);
            }
            if (id == RichEditCommandId.InsertEmDash)
            {
                return new CustomInsertEmDashCommand(_editor);
            }
            if (id == RichEditCommandId.InsertEnDash)
            {
                return new CustomInsertEnDashCommand(_editor);
            }
            if (id == RichEditCommandId.InsertEndnote)
            {
                return new CustomInsertEndnoteCommand(_editor);
            }
            if (id == RichEditCommandId.InsertEquationsCaption)
            {
                return new CustomInsertEquationsCaptionCommand(_editor);
            }
            if (id == RichEditCommandId.InsertFiguresCaption)
            {
                return new CustomInsertFiguresCaptionCommand(_editor);
            }
            // The id name and the type name differ here: InsertFloatingPicture builds
            // CustomInsertFloatingObjectPictureCommand.
            if (id == RichEditCommandId.InsertFloatingPicture)
            {
                return new CustomInsertFloatingObjectPictureCommand(_editor);
            }
            if (id == RichEditCommandId.InsertFootnote)
            {
                return new CustomInsertFootnoteCommand(_editor);
            }
            if (id == RichEditCommandId.InsertHyphen)
            {
                return new CustomInsertHyphenCommand(_editor);
            }
            if (id == RichEditCommandId.InsertLineBreak)
            {
                return new CustomInsertLineBreakCommand(_editor);
            }
            if (id == RichEditCommandId.InsertNonBreakingHyphen)
            {
                return new CustomInsertNonBreakingHyphenCommand(_editor);
            }
            if (id == RichEditCommandId.InsertNonBreakingSpace)
            {
                return new CustomInsertNonBreakingSpaceCommand(_editor);
            }
            if (id == RichEditCommandId.InsertObject)
            {
                return new CustomInsertObjectCommand(_editor);
            }
            if (id == RichEditCommandId.InsertPageBreak)
            {
                return new CustomInsertPageBreakCommand(_editor);
            }
            if (id == RichEditCommandId.InsertPageCountField)
            {
                return new CustomInsertPageCountFieldCommand(_editor);
            }
            if (id == RichEditCommandId.InsertPageNumberField)
            {
                return new CustomInsertPageNumberFieldCommand(_editor);
            }
            if (id == RichEditCommandId.InsertParagraph)
            {
                return new CustomInsertParagraphCommand(_editor);
            }
            if (id == RichEditCommandId.InsertPicture)
            {
                return new CustomInsertPictureCommand(_editor);
            }
            if (id == RichEditCommandId.InsertPictureInner)
            {
                return new CustomInsertPictureInnerCommand(_editor);
            }
            if (id == RichEditCommandId.InsertRegisteredTrademarkSymbol)
            {
                return new CustomInsertRegisteredTrademarkSymbolCommand(_editor);
            }
            if (id == RichEditCommandId.InsertSectionBreakContinuous)
            {
                return new CustomInsertSectionBreakContinuousCommand(_editor);
            }
            if (id == RichEditCommandId.InsertSectionBreakEvenPage)
            {
                return new CustomInsertSectionBreakEvenPageCommand(_editor);
            }
            if (id == RichEditCommandId.InsertSectionBreakNextPage)
            {
                return new CustomInsertSectionBreakNextPageCommand(_editor);
            }
            if (id == RichEditCommandId.InsertSectionBreakOddPage)
            {
                return new CustomInsertSectionBreakOddPageCommand(_editor);
            }
            if (id == RichEditCommandId.InsertSymbol)
            {
                return new CustomInsertSymbolCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTab)
            {
                return new CustomInsertTabCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTable)
            {
                return new CustomInsertTableCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableColumnToTheLeft)
            {
                return new CustomInsertTableColumnToTheLeftCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableColumnToTheRight)
            {
                return new CustomInsertTableColumnToTheRightCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableInner)
            {
                return new CustomInsertTableInnerCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableOfContents)
            {
                return new CustomInsertTableOfContentsCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableOfEquations)
            {
                return new CustomInsertTableOfEquationsCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableOfFigures)
            {
                return new CustomInsertTableOfFiguresCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableOfTables)
            {
                return new CustomInsertTableOfTablesCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableRowAbove)
            {
                return new CustomInsertTableRowAboveCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTableRowBelow)
            {
                return new CustomInsertTableRowBelowCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTablesCaption)
            {
                return new CustomInsertTablesCaptionCommand(_editor);
            }
            // InsertText and OvertypeText are both overridden. So are the single character
            // insertions above, such as symbols, dashes, ellipsis, hyphens and non-breaking
            // spaces.
            if (id == RichEditCommandId.InsertText)
            {
                return new CustomInsertTextCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTextBox)
            {
                return new CustomInsertTextBoxCommand(_editor);
            }
            if (id == RichEditCommandId.InsertTrademarkSymbol)
            {
                return new CustomInsertTrademarkSymbolCommand(_editor);
            }
            if (id == RichEditCommandId.LastDataRecord)
            {
                return new CustomLastDataRecordCommand(_editor);
            }
            if (id == RichEditCommandId.MergeTableCells)
            {
                return new CustomMergeTableCellsCommand(_editor);
            }
            // MergeTableElement builds CustomMergeTableElementMenuCommand, a type whose name does
            // not follow the id.
            if (id == RichEditCommandId.MergeTableElement)
            {
                return new CustomMergeTableElementMenuCommand(_editor);
            }
            if (id == RichEditCommandId.NewComment)
            {
                return new CustomNewCommentCommand(_editor);
            }
            if (id == RichEditCommandId.NewCommentContentMenu)
            {
                return new CustomNewCommentContentMenuCommand(_editor);
            }
            if (id == RichEditCommandId.NextChange)
            {
                return new CustomNextChangeCommand(_editor);
            }
            if (id == RichEditCommandId.OvertypeText)
            {
                return new CustomOvertypeTextCommand(_editor);
            }
            // Paste selection and the paste special form branch further down both get the styles
            // snapshot processor.
            if (id == RichEditCommandId.PasteSelection)
            {
                return new CustomPasteSelectionCommand(_editor, _stylesSnapshotProcessor);
            }
            if (id == RichEditCommandId.PreviousChange)
            {
                return new CustomPreviousChangeCommand(_editor);
            }
            // Redo and Undo are the only branches that take every stored dependency except the
            // wrapped factory. The order is editor, current document service, segment hierarchy
            // service, styles snapshot processor and report options snapshot processor, which is
            // the constructor's own parameter order without the factory.
            if (id == RichEditCommandId.Redo)
            {
                return new CustomRedoCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService,
                    _stylesSnapshotProcessor,
                    _reportOptionsSnapshotProcessor);
            }
            if (id == RichEditCommandId.RejectAllChanges)
            {
                return new CustomRejectAllChangesCommand(_editor);
            }
            if (id == RichEditCommandId.RejectAllChangesAndStopTracking)
            {
                return new CustomRejectAllChangesAndStopTrackingCommand(_editor);
            }
            if (id == RichEditCommandId.RejectAllChangesShown)
            {
                return new CustomRejectAllChangesShownCommand(_editor);
            }
            if (id == RichEditCommandId.RejectAndMoveToNextChange)
            {
                return new CustomRejectAndMoveToNextChangeCommand(_editor);
            }
            if (id == RichEditCommandId.RejectChange)
            {
                return new CustomRejectChangeCommand(_editor);
            }
            if (id == RichEditCommandId.RejectCurrentChange)
            {
                return new CustomRejectCurrentChangeCommand(_editor);
            }
            if (id == RichEditCommandId.RemoveHyperlink)
            {
                return new CustomRemoveHyperlinkCommand(_editor);
            }
            if (id == RichEditCommandId.Replace)
            {
                return new CustomReplaceCommand(_editor);
            }
            if (id == RichEditCommandId.ReplaceAllForward)
            {
                return new CustomReplaceAllForwardCommand(_editor);
            }
            if (id == RichEditCommandId.ReplaceForward)
            {
                return new CustomReplaceForwardCommand(_editor);
            }
            if (id == RichEditCommandId.ReplaceMisspelling)
            {
                return new CustomReplaceMisspellingCommand(_editor);
            }
            if (id == RichEditCommandId.ResetMerging)
            {
                return new CustomResetMergingCommand(_editor);
            }
            // The landscape and portrait presets take the same three arguments as
            // ChangeSectionPageOrientation above, so all three orientation ids build their
            // commands from identical inputs.
            if (id == RichEditCommandId.SetLandscapePageOrientation)
            {
                return new CustomSetLandscapePageOrientationCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.SetModerateSectionPageMargins)
            {
                return new CustomSetModerateSectionPageMarginsCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.SetNarrowSectionPageMargins)
            {
                return new CustomSetNarrowSectionPageMarginsCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.SetNormalSectionPageMargins)
            {
                return new CustomSetNormalSectionPageMarginsCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.SetPortraitPageOrientation)
            {
                return new CustomSetPortraitPageOrientationCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.SetWideSectionPageMargins)
            {
                return new CustomSetWideSectionPageMarginsCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            // The field display and update ids are each overridden with editor-only custom types.
            // These include ShowAllFieldCodes, ShowAllFieldResults, and UpdateField and
            // UpdateFields further down.
            if (id == RichEditCommandId.ShowAllFieldCodes)
            {
                return new CustomShowAllFieldCodesCommand(_editor);
            }
            if (id == RichEditCommandId.ShowAllFieldResults)
            {
                return new CustomShowAllFieldResultsCommand(_editor);
            }
            if (id == RichEditCommandId.ShowDeleteTableCellsForm)
            {
                return new CustomShowDeleteTableCellsFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowDeleteTableCellsFormMenuItem)
            {
                return new CustomShowDeleteTableCellsFormMenuCommand(_editor);
            }
            if (id == RichEditCommandId.ShowDocumentPropertiesForm)
            {
                return new CustomShowDocumentPropertiesFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowFontForm)
            {
                return new CustomShowFontFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowHyperlinkForm)
            {
                return new CustomShowHyperlinkFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowInsertMergeFieldForm)
            {
                return new CustomShowInsertMergeFieldFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowInsertTableCellsForm)
            {
                return new CustomShowInsertTableCellsFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowNote)
            {
                return new CustomShowNoteCommand(_editor);
            }
            if (id == RichEditCommandId.ShowNotes)
            {
                return new CustomShowNotesCommand(_editor);
            }
            if (id == RichEditCommandId.ShowNotesForm)
            {
                return new CustomShowNotesFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowNumberingListForm)
            {
                return new CustomShowNumberingListFormCommand(_editor);
            }
            // The margins setup form takes the same three arguments as the margin presets. Most
            // other Show...Form branches take only the editor, and the style and paste special
            // forms take the styles processor instead.
            if (id == RichEditCommandId.ShowPageMarginsSetupForm)
            {
                return new CustomShowPageMarginsSetupFormCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService);
            }
            if (id == RichEditCommandId.ShowParagraphForm)
            {
                return new CustomShowParagraphFormCommand(_editor);
            }
            // Paste special gets the styles snapshot processor, the same as the PasteSelection
            // branch.
            if (id == RichEditCommandId.ShowPasteSpecialForm)
            {
                return new CustomShowPasteSpecialFormCommand(_editor, _stylesSnapshotProcessor);
            }
            if (id == RichEditCommandId.ShowReviewingPane)
            {
                return new CustomShowReviewingPaneCommand(_editor);
            }
            if (id == RichEditCommandId.ShowSplitTableCellsForm)
            {
                return new CustomShowSplitTableCellsFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowSplitTableCellsFormMenuItem)
            {
                return new CustomShowSplitTableCellsFormMenuCommand(_editor);
            }
            if (id == RichEditCommandId.ShowSymbolForm)
            {
                return new CustomShowSymbolFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowTableOptionsForm)
            {
                return new CustomShowTableOptionsFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowTablePropertiesForm)
            {
                return new CustomShowTablePropertiesFormCommand(_editor);
            }
            if (id == RichEditCommandId.ShowTablePropertiesFormMenuItem)
            {
                return new CustomShowTablePropertiesFormMenuCommand(_editor);
            }
            if (id == RichEditCommandId.ShowTOCForm)
            {
                return new CustomShowTOCFormCommand(_editor);
            }
            if (id == RichEditCommandId.SplitTable)
            {
                return new CustomSplitTableCommand(_editor);
            }
            if (id == RichEditCommandId.TabKey)
            {
                return new CustomTabKeyCommand(_editor);
            }
            // The two command group ids, ToolsHeaderFooterCommandGroup and ToolsTableCommandGroup,
            // are overridden like ordinary commands and take only the editor.
            if (id == RichEditCommandId.ToolsHeaderFooterCommandGroup)
            {
                return new CustomToolsHeaderFooterCommandGroupCommand(_editor);
            }
            if (id == RichEditCommandId.ToolsTableCommandGroup)
            {
                return new CustomToolsTableCommandGroupCommand(_editor);
            }
            // Built with the same five arguments, in the same order, as the Redo branch.
            if (id == RichEditCommandId.Undo)
            {
                return new CustomUndoCommand(
                    _editor,
                    _currentDocumentService,
                    _segmentHierarchyService,
                    _stylesSnapshotProcessor,
                    _reportOptionsSnapshotProcessor);
            }
            if (id == RichEditCommandId.UpdateField)
            {
                return new CustomUpdateFieldCommand(_editor);
            }
            if (id == RichEditCommandId.UpdateFields)
            {
                return new CustomUpdateFieldsCommand(_editor);
            }
            // The update branches for the table of contents and the table of figures each build
            // their own type. The insert branches above build separate types for contents,
            // equations, figures and tables.
            if (id == RichEditCommandId.UpdateTableOfContents)
            {
                return new CustomUpdateTableOfContentsCommand(_editor);
            }
            if (id == RichEditCommandId.UpdateTableOfFigures)
            {
                return new CustomUpdateTableOfFiguresCommand(_editor);
            }
            // Creating and deleting a table style both get the styles snapshot processor.
            if (id == RichEditCommandId.NewTableStyle)
            {
                return new CustomNewTableStyleCommand(
                    _editor,
                    _stylesSnapshotProcessor);
            }
            // ModifyTableStyle builds CustomShowTableStyleFormCommand, not a type named after the
            // id, and passes the styles snapshot processor.
            if (id == RichEditCommandId.ModifyTableStyle)
            {
                return new CustomShowTableStyleFormCommand(_editor, _stylesSnapshotProcessor);
            }
            if (id == RichEditCommandId.DeleteTableStyle)
            {
                return new CustomDeleteTableStyleCommand(
                    _editor,
                    _stylesSnapshotProcessor);
            }
            if (id == RichEditCommandId.SelectTableColumns)
            {
                return new CustomSelectTableColumnsCommand(_editor);
            }
            // Comment viewing gets the report options snapshot processor, the same as the page
            // color branch.
            if (id == RichEditCommandId.ViewComments)
            {
                return new CustomViewCommentsCommand(_editor, _reportOptionsSnapshotProcessor);
            }
            // Any id without a branch above goes to the wrapped factory, and its command is
            // returned as is. Adding an override means adding a branch before this line, and
            // removing a branch sends that id back to the wrapped factory.
            return _commandFactoryService.CreateCommand(id);
        }
    }
}
