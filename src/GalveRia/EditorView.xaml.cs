/*
 * Hosts a rich-text editor control and keeps selection and editing from cutting through read-only
 * anchor bookmarks. The constructor resolves services from the container, configures the control
 * and attaches handlers for keys, double-clicks, selection changes, page painting, context menus
 * and drag-and-drop. The key, double-click and selection handlers share the bookmark read-only
 * test in IsReadOnly. They also share _caretPositionBeforeDoubleClickChanges, which the
 * double-click handler sets and the next selection change reads and clears. Drag-over converts the
 * mouse point to a document position to build the drop cue that OnDrop later checks. OnDrop then
 * forwards tag drops to the view model and file drops to DropRAFileCommand.
 */
namespace GalveRia
{
    using GalveRia.Commands.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using DevExpress.Office;
    using DevExpress.Office.Utils;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.RichEdit;
    using DevExpress.Xpf.RichEdit.Menu;
    using DevExpress.Xpf.SpellChecker;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Layout;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraSpellChecker;

    using IBarItem = DevExpress.Xpf.Bars.IBarItem;
    using DragEventArgs = System.Windows.DragEventArgs;

    using CommonServiceLocator;
    using Unity;

    using GalveRia.Commands;
    using GalveRia.CustomRichEditControl;
    using GalveRia.PrimaryTagsHierarchyPane.Events;
    using GalveRia.RollForwardRelationship.Commands;
    using GalveRia.RollForwardRelationship.Data;

    using Telerik.Windows.Controls;
    using Telerik.Windows.DragDrop;

    using Common;
    using Common.Constants;
    using Common.DevExpressExtensions;
    using Common.Enums;
    using Common.Events;
    using Common.Extensions;
    using Data;
    using Data.Interfaces;

    using Interfaces;

    using Prism.Logging;

    using Properties;

    using Services.Contracts.CurrentDocument;
    using Services.Presentation.Contracts;

    using Point = System.Windows.Point;

    public partial class EditorView : UserControl, IEditorView, IDocumentEditorStateAware
    {
        /// <summary>
        /// Obtained from the service locator in the constructor; every other dependency in this
        /// class is resolved from it, either in the constructor or lazily for DropRAFileCommand.
        /// </summary>
        private readonly IUnityContainer _container;
        private readonly IContext _context;
        private readonly IDocumentEditorState _documentEditorState;
        private readonly IDocumentEditorTypeService _documentEditorTypeService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IBookmarkRenderingInfoCreationService _bookmarkRenderingInfoCreationService;
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private readonly ISplitDocumentSegmentCommand _splitDocumentSegmentCommand;
        private readonly ISetRollForwardRelationshipAmongstObjectsCommand _setRollForwardRelationshipAmongstObjectsCommand;
        private readonly IClearRollForwardRelationshipAmongstObjectsCommand _clearRollForwardRelationshipAmongstObjectsCommand;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Stays null until DropRAFileCommand is first read, then caches the resolved command.
        /// </summary>
        private ICommand _dropRAFileCommand;
        /// <summary>
        /// Set by the double-click handler only when it left the click unhandled, and cleared by
        /// TryHandleDoubleClickSelectionChanges on the next selection change, so a non-null value
        /// means a double-click selection update is still pending.
        /// </summary>
        private DocumentPosition _caretPositionBeforeDoubleClickChanges;

        /// <summary>
        /// Reads the live keyboard state at the moment of the call instead of event arguments;
        /// either Ctrl key yields true, and the non-short-circuit | simply evaluates both checks.
        /// </summary>
        public bool CtrlModifier
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftCtrl) | Keyboard.IsKeyDown(Key.RightCtrl);
            }
        }

        /// <summary>
        /// Same live keyboard read as CtrlModifier, for either Alt key; used when building drag
        /// tooltips and when performing a tag drop.
        /// </summary>
        public bool AltModifier
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftAlt) | Keyboard.IsKeyDown(Key.RightAlt);
            }
        }

        /// <summary>
        /// Same live keyboard read for either Shift key; holding Shift suppresses the taxonomy drop
        /// cue in OnDragOver and the tag drop in OnDrop.
        /// </summary>
        public bool ShiftModifier
        {
            get
            {
                return Keyboard.IsKeyDown(Key.LeftShift) | Keyboard.IsKeyDown(Key.RightShift);
            }
        }

        /// <summary>
        /// Resolved on first access and cached in _dropRAFileCommand; OnDragOver and OnDrop both
        /// query it on every drag event.
        /// </summary>
        public ICommand DropRAFileCommand
        {
            get
            {
                return _dropRAFileCommand ?? (_dropRAFileCommand = _container.Resolve<IDropRAFileCommand>());
            }
        }

        /// <summary>
        /// Always returns null; all editing in this class goes through NewEditor.
        /// </summary>
        public RadRichTextBox Editor => null;

        /// <summary>
        /// The control declared in XAML; every handler below reads and changes its Document.
        /// </summary>
        public RichEditControl NewEditor => this.EditorView_RichEditControl;

        /// <summary>
        /// Order matters: InitializeComponent must run before NewEditor is touched, and the
        /// handlers are attached only after the control has been configured.
        /// </summary>
        public EditorView()
        {
            this.InitializeComponent();

            // The container comes from the global service locator, and all the readonly fields
            // below are resolved from that one container.
            this._container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            this._context = this._container.Resolve<IContext>();
            this._documentEditorState = this._container.Resolve<IDocumentEditorState>();
            this._documentEditorTypeService = this._container.Resolve<IDocumentEditorTypeService>();
            this._currentDocumentService = this._container.Resolve<ICurrentDocumentService>();
            this._bookmarkRenderingInfoCreationService = this._container.Resolve<IBookmarkRenderingInfoCreationService>();
            this._applicationMenuViewModel = this._container.Resolve<ApplicationMenuViewModel>();
            this._taxonomyViewModel = this._container.Resolve<TaxonomyViewModel>();
            this._splitDocumentSegmentCommand = this._container.Resolve<ISplitDocumentSegmentCommand>();
            this._setRollForwardRelationshipAmongstObjectsCommand = this._container.Resolve<ISetRollForwardRelationshipAmongstObjectsCommand>();
            this._clearRollForwardRelationshipAmongstObjectsCommand = this._container.Resolve<IClearRollForwardRelationshipAmongstObjectsCommand>();
            this._logger = this._container.Resolve<ILoggerFacade>();

            var currentDocumentEditorService = this._container.Resolve<INewCurrentDocumentEditorService>();

            // Registers this view's control with the current-document-editor service so code
            // holding that service works on the same instance.
            currentDocumentEditorService.CurrentDocumentEditor = this.NewEditor;

            // Without this, the Editor is not yet set until after constructor is complete?!
            this.NewEditor.ApplyTemplate();
            // Removes the control's own Ctrl+P and Ctrl+S key bindings, so those chords no longer
            // trigger its built-in print and save handling.
            this.NewEditor.RemoveShortcutKey(System.Windows.Forms.Keys.P, System.Windows.Forms.Keys.Control);
            this.NewEditor.RemoveShortcutKey(System.Windows.Forms.Keys.S, System.Windows.Forms.Keys.Control);
            // The control draws no bookmark markers itself; bookmark rendering infos are instead
            // handed to the page painter in NewEditorOnBeforePagePaint.
            this.NewEditor.BookmarkOptions.Visibility = RichEditBookmarkVisibility.Hidden;
            // When a bookmark is added with a name that already exists, the control renames it
            // instead of rejecting it.
            this.NewEditor.BookmarkOptions.ConflictNameResolution = ConflictNameAction.Rename;
            // New document comments are attributed to the operating-system user name of the
            // current session.
            this.NewEditor.CommentOptions.Author = Environment.UserName;

            // Sets document units to centimetres; the drag handlers rely on this when they convert
            // mouse pixels into document coordinates.
            this.NewEditor.Unit = DocumentUnit.Centimeter;

            var applicationModeState = this._container.Resolve<IApplicationModeState>();
            // In report automation mode, change tracking and comments are disabled for the whole
            // editor.
            if (applicationModeState.ApplicationMode == ApplicationMode.ReportAutomation)
            {
                this.NewEditor.DocumentCapabilitiesOptions.TrackChanges = DocumentCapability.Disabled;
                this.NewEditor.DocumentCapabilitiesOptions.Comments = DocumentCapability.Disabled;
            }

            // Document variables are calculated by a shared static handler; the remaining handlers
            // are instance methods below.
            this.NewEditor.CalculateDocumentVariable += EditorHandlers.EditorOnCalculateDocumentVariable;
            this.NewEditor.PreviewKeyDown += this.NewEditorOnPreviewKeyDown;
            this.NewEditor.PreviewMouseDoubleClick += this.NewEditorOnPreviewMouseDoubleClick;
            this.NewEditor.SelectionChanged += this.NewEditorOnSelectionChanged;
            this.NewEditor.BeforePagePaint += this.NewEditorOnBeforePagePaint;
            this.NewEditor.PopupMenuShowing += this.NewEditorOnPopupMenuShowing;
            this.DragOver += this.OnDragOver;
            this.Drop += this.OnDrop;
            // Not awaited, so the constructor returns before any dictionaries are loaded; they are
            // added to SpellChecker later, after the background scan finishes.
            this.LoadSpellCheckDictionariesAsync();

            // The public DocumentEditorState property is resolved again through the service
            // locator, separately from _documentEditorState; drag code reads the property while
            // menu code reads the field.
            this.DocumentEditorState = ServiceLocator.Current.GetInstance<IDocumentEditorState>();
        }

        /// <summary>
        /// Gives the view model a reference to this view whenever the DataContext becomes an
        /// EditorViewModel; any other value, null included, is ignored, so a previous view model's
        /// View is left as it was.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is EditorViewModel viewModel))
            {
                return;
            }

            viewModel.View = this;
        }

        /// <summary>
        /// Loads Hunspell dictionaries from subfolders of ./SpellCheckDictionaries, resolved
        /// against the process working directory. Each subfolder name is read as a culture name. If
        /// the folder is missing, spell checking simply runs with no dictionaries from here.
        /// </summary>
        private async void LoadSpellCheckDictionariesAsync()
        {
            if (!Directory.Exists("./SpellCheckDictionaries"))
            {
                return;
            }

            // Filled only inside the background task and read only after the await completes, so
            // it is never accessed from two threads at once.
            var dictionaries = new List<HunspellDictionary>();
            await Task.Run(() =>
            {
                var selectedLanguageCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                foreach (var directoryName in Directory.GetDirectories("./SpellCheckDictionaries"))
                {
                    var directory = new DirectoryInfo(directoryName);
                    // Only files named index.* are considered; a folder missing either index.dic
                    // or index.aff is skipped without logging.
                    var files = directory.GetFiles("index.*");

                    var dictionaryFile = files.FirstOrDefault(f => f.Name == "index.dic");
                    var affixFile = files.FirstOrDefault(f => f.Name == "index.aff");
                    if (dictionaryFile != null && affixFile != null)
                    {
                        // The folder name becomes the dictionary culture, so a folder named fr-FR
                        // yields a French dictionary whose two-letter code is fr.
                        var culture = new System.Globalization.CultureInfo(directory.Name);
                        // Heavyweight languages load only when they match the current UI language.
                        // If the UI language is en and a folder's language is a heavyweight code
                        // other than en, that folder is skipped; a heavyweight folder whose code
                        // is en still loads.
                        var isHeavyweightDictionary = LanguageCodes.HeavyweightForSpellChecking.Contains(culture.TwoLetterISOLanguageName);
                        var isOnSelectedLanguage = culture.TwoLetterISOLanguageName == selectedLanguageCode;
                        if (isHeavyweightDictionary && !isOnSelectedLanguage)
                        {
                            continue;
                        }

                        // A dictionary that fails to load is logged and skipped, and the loop
                        // continues with the remaining folders.
                        try
                        {
                            var dictionary = new HunspellDictionary(dictionaryFile.FullName, affixFile.FullName, culture);
                            dictionaries.Add(dictionary);
                        }
                        catch (Exception ex)
                        {
                            this._logger.Error(ex.ToString());
                        }
                    }
                }
            });

            // Runs after the await on the captured context; dictionaries are added in order of
            // their culture's display name, not folder order.
            this.SpellChecker.Dictionaries.AddRange(dictionaries.OrderBy(d => d.Culture.DisplayName));
        }

        /// <summary>
        /// Makes Backspace, Delete and Left/Right treat a read-only anchor bookmark as one unit.
        /// Nothing happens unless the editor reports a suitable selection.
        /// </summary>
        private void NewEditorOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!this.NewEditor.IsSuitableSelection())
            {
                return;
            }

            Document document = this.NewEditor.Document;
            if (e.Key == Key.Back)
            {
                // Backspace acts on the character before the caret: a caret at 10 checks position
                // 9. A target of 0 or less returns, so a caret at 1 gets no bookmark handling.
                int targetPos = document.CaretPosition.ToInt() - 1;
                if (targetPos <= 0)
                {
                    return;
                }
                DocumentPosition targetPosition = document.CreatePosition(targetPos);
                // The first read-only anchor bookmark containing the target becomes the selection.
                // e.Handled stays false, so the control still processes Backspace, now against the
                // whole bookmark range.
                foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()))
                {
                    if (this.IsPositionOutsideReadonlyBookmark(bookmark, targetPosition))
                    {
                        continue;
                    }
                    document.Selection = bookmark.Range;
                    break;
                }
            }

            // With the caret inside a read-only anchor bookmark, Delete is blocked unless some
            // selection contains both of the bookmark's ends. Only the first such bookmark
            // decides.
            if (e.Key == Key.Delete)
            {
                foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()))
                {
                    if (this.IsPositionOutsideReadonlyBookmark(bookmark, document.CaretPosition))
                    {
                        continue;
                    }
                    // NOTE: Editing works only when selection is exactly equal to the bookmark range
                    e.Handled = !document.Selections.Any(s => s.Contains(bookmark.Range.Start)
                                                              && s.Contains(bookmark.Range.End));
                    break;
                }
            }

            // Trying to move from bookmarked table cell start/end is handled here on key down
            // Because on selection change we can't distinguish whether it is "Select text(shift+left/right)" or "Go to cell content(left/right)" event
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // The caret is stepped one position left or right; Math.Max keeps a Left press at
                // position 0 from creating position -1.
                int diff = e.Key == Key.Left ? -1 : 1;
                int targetPos = document.CaretPosition.ToInt() + diff;
                DocumentPosition targetPosition = document.CreatePosition(Math.Max(0, targetPos));
                foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()))
                {
                    // Skips bookmarks that are editable or do not contain the target, and also
                    // bookmarks that start at or after the current selection's end.
                    if (IsPositionOutsideReadonlyBookmark(bookmark, targetPosition) || document.Selection.End <= bookmark.Range.Start)
                    {
                        continue;
                    }
                    // If some selection already spans the bookmark, either containing or
                    // coinciding with both ends, the selections are cleared and the key stays
                    // unhandled, letting the control move the caret normally. Otherwise the
                    // bookmark is selected and the key is consumed.
                    if (document.Selections.Any(s => (s.Contains(bookmark.Range.Start) || bookmark.Range.Start.ToInt() == s.Start.ToInt()) &&
                                                     (s.Contains(bookmark.Range.End) || bookmark.Range.End.ToInt() == s.End.ToInt())))
                    {
                        document.Selections.Clear();
                        return;
                    }
                    document.Selection = bookmark.Range;
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// A double-click inside a read-only anchor bookmark selects the whole bookmark and
        /// consumes the click. Otherwise the pre-click caret is remembered so that
        /// TryHandleDoubleClickSelectionChanges can adjust the selection change that follows.
        /// </summary>
        private void NewEditorOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!this.NewEditor.IsSuitableSelection())
            {
                return;
            }

            Document document = this.NewEditor.Document;
            DocumentPosition caretPosition = this.NewEditor.Document.CaretPosition;
            foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()))
            {
                // Same skip rule as the arrow keys: editable bookmarks, those not holding the
                // caret, and those starting at or after the selection end are passed over.
                if (this.IsPositionOutsideReadonlyBookmark(bookmark, caretPosition) || document.Selection.End <= bookmark.Range.Start)
                {
                    continue;
                }
                document.Selection = bookmark.Range;
                e.Handled = true;
                break;
            }

            if (!e.Handled)
            {
                _caretPositionBeforeDoubleClickChanges = caretPosition;
            }
        }

        /// <summary>
        /// Steps run in order, and the first step that acts ends the handler. Empty or multiple
        /// selections come first, then a pending double-click, then the first anchor bookmark that
        /// needs a read-only extension or an editable clamp.
        /// </summary>
        private void NewEditorOnSelectionChanged(object sender, EventArgs e)
        {
            if (!this.NewEditor.IsSuitableSelection())
            {
                return;
            }

            Document document = this.NewEditor.Document;
            DocumentPosition caretPosition = this.NewEditor.Document.CaretPosition;
            // Both helpers return true when the caller must stop: the first for zero or several
            // selections, the second when it rewrote the selection after a double-click.
            if (TryHandleDiscontinuousOrEmptySelection(document, caretPosition) ||
                TryHandleDoubleClickSelectionChanges(document, document.Bookmarks))
            {
                return;
            }

            foreach (Bookmark bookmark in document.Bookmarks.Where(b => b.IsAnchorBookmark()))
            {
                // The caret is inside a read-only bookmark and the selection reaches past the
                // bookmark's start, so the selection is widened to cover the bookmark.
                if (IsReadOnly(bookmark) && bookmark.Range.Contains(caretPosition) && document.Selection.End > bookmark.Range.Start)
                {
                    document.Selection = CreateSelectionRangeWithReadonlyBookmark(document, bookmark);
                    return;
                }

                if (IsReadOnly(bookmark))
                {
                    continue;
                }

                // The code proceeds only when the selection contains the bookmark start without
                // beginning at it, or when it starts before the bookmark end and ends at or after
                // it. Otherwise the bookmark is skipped.
                if (!(document.Selection.Contains(bookmark.Range.Start) && document.Selection.Start != bookmark.Range.Start
                    || !(document.Selection.Start >= bookmark.Range.End) && !(document.Selection.End < bookmark.Range.End)))
                {
                    // We added a workaround to uncheck our editable bookmarks
                    // when the bookmark is to the left of current selection or current selection is to the left of the bookmark
                    // Otherwise there could be weird issues when formatting text
                    continue;
                }

                // Each end of the new range comes from the selection if that bookmark edge is
                // inside the selection, else from the bookmark. For bookmark 10..20 and selection
                // 15..25, start is 10 and end is 25.
                DocumentPosition start = document.Selection.Contains(bookmark.Range.Start)
                    ? document.Selection.Start
                    : bookmark.Range.Start;
                DocumentPosition end = document.Selection.Contains(bookmark.Range.End)
                    ? document.Selection.End
                    : bookmark.Range.End;

                // Length is end minus start, 25 - 10 = 15 in the example above, giving the range
                // 10..25.
                DocumentRange range = document.CreateRange(start.ToInt(), end.ToInt() - start.ToInt());
                // When the selection already equals the computed range, it is not reassigned, so
                // repeating this handler on its own result changes nothing.
                if (document.Selection.Start == range.Start && document.Selection.End == range.End)
                {
                    return;
                }
                
                document.Selection = range;
                return;
            }
        }

        /// <summary>
        /// Widens a selection that overlaps a read-only bookmark so the bookmark is covered whole.
        /// With bookmark 10..20 and selection 5..15, the result is 5..20; selection 12..18 lies
        /// inside, so it becomes 10..20. Selection 15..25 ends past the bookmark, so it becomes
        /// 10..25.
        /// </summary>
        private static DocumentRange CreateSelectionRangeWithReadonlyBookmark(Document document, Bookmark bookmark)
        {
            if (bookmark.Range.End.ToInt() > document.Selection.End.ToInt())
            {
                // Select into direction of left arrow
                return bookmark.Range.Contains(document.Selection.Start)
                    ? bookmark.Range
                    : document.CreateRange(document.Selection.Start,
                        bookmark.Range.End.ToInt() - document.Selection.Start.ToInt());
            }
            // Select into direction of right arrow
            return document.CreateRange(bookmark.Range.Start, document.Selection.End.ToInt() - bookmark.Range.Start.ToInt());
        }

        /// <summary>
        /// For zero selections it returns true and for exactly one it returns false (0 != 1 is
        /// true, 1 != 1 is false). With several selections it may fix the last one, and it always
        /// returns true.
        /// </summary>
        private bool TryHandleDiscontinuousOrEmptySelection(Document document, DocumentPosition caretPosition)
        {
            if (document.Selections.Count <= 1)
            {
                return document.Selections.Count != 1;
            }

            // The handler is detached while Selections is edited so these edits do not re-enter
            // it, and it is reattached on both return paths below.
            NewEditor.SelectionChanged -= this.NewEditorOnSelectionChanged;

            // Picks the earliest-starting read-only anchor bookmark that contains the caret; null
            // when there is none.
            Bookmark firstReadOnlyBookmark = document.Bookmarks.Where(b => b.IsAnchorBookmark() && IsReadOnly(b) && b.Range.Contains(caretPosition)).OrderBy(b => b.Range.Start).FirstOrDefault();

            if (firstReadOnlyBookmark != null && firstReadOnlyBookmark.Range.Contains(caretPosition)  && document.Selection.End > firstReadOnlyBookmark.Range.Start)
            {
                // Try prevent overriding of readonly text
                DocumentRange range = CreateSelectionRangeWithReadonlyBookmark(document, firstReadOnlyBookmark);

                // If any selection already touches the computed range's start or end, the
                // selections are left as they are.
                if (document.Selections.Any(s => s.Contains(range.Start) || s.Contains(range.End)))
                {
                    NewEditor.SelectionChanged += this.NewEditorOnSelectionChanged;
                    return true;
                }

                // Otherwise the last entry in Selections is swapped for the widened range; the
                // other entries are kept.
                document.Selections.RemoveAt(document.Selections.Count - 1);
                document.Selections.Add(range);
            }

            NewEditor.SelectionChanged += this.NewEditorOnSelectionChanged;
            return true;
        }

        /// <summary>
        /// Consumes the remembered caret exactly once: after any non-null entry the field is reset
        /// to null. It returns true only when it rewrote the selection, which makes the caller skip
        /// its per-bookmark pass.
        /// </summary>
        private bool TryHandleDoubleClickSelectionChanges(Document document, ReadOnlyBookmarkCollection bookmarks)
        {
            if (_caretPositionBeforeDoubleClickChanges == null)
            {
                return false;
            }

            // Handle double clicks on page break and table cell end
            // Because single click fix callback changes the range and there could be an infinite loop of callbacks
            bool isBookmarkDoubleClicked = false;
            // Detached for the same reason as in TryHandleDiscontinuousOrEmptySelection, and
            // reattached before returning.
            NewEditor.SelectionChanged -= this.NewEditorOnSelectionChanged;
            // Takes the first anchor bookmark with either edge inside the selection; despite the
            // variable name, that bookmark may be read-only or editable.
            Bookmark editableBookmark = bookmarks
                .FirstOrDefault(b => b.IsAnchorBookmark() && (document.Selection.Contains(b.Range.End) || document.Selection.Contains(b.Range.Start)));
            if (editableBookmark != null)
            {
                // A read-only bookmark was reached from outside, so the selection is trimmed at
                // its edge. Caret 5 with selection 5..15 and bookmark 10..20 gives 5..10. Caret 25
                // with selection 15..30 gives 20..30. Caret 5 with selection 15..25 gives a length
                // of 10 - 15 = -5, so the bookmark range 10..20 is used.
                if (IsReadOnly(editableBookmark) && (_caretPositionBeforeDoubleClickChanges < editableBookmark.Range.Start || _caretPositionBeforeDoubleClickChanges > editableBookmark.Range.End))
                {
                    DocumentPosition start = _caretPositionBeforeDoubleClickChanges < editableBookmark.Range.Start ? document.Selection.Start : editableBookmark.Range.End;
                    int length = _caretPositionBeforeDoubleClickChanges > editableBookmark.Range.End
                        ? document.Selection.End.ToInt() - editableBookmark.Range.End.ToInt()
                        : editableBookmark.Range.Start.ToInt() - document.Selection.Start.ToInt();
                    // When length is negative, it means that we are extracting backwards
                    // So start will contain max of readonly cell end and selection position before reaching the cell
                    document.Selection = length < 0
                        ? document.CreateRange(
                            editableBookmark.Range.Start,
                            Math.Max(editableBookmark.Range.End.ToInt(), _caretPositionBeforeDoubleClickChanges.ToInt()) - editableBookmark.Range.Start.ToInt())
                        : document.CreateRange(start, length);
                    isBookmarkDoubleClicked = true;
                }
                else if (editableBookmark.Range.Contains(_caretPositionBeforeDoubleClickChanges) && !IsReadOnly(editableBookmark) && document.Selection.End == editableBookmark.Range.End)
                {
                    document.Selection = editableBookmark.Range;
                    isBookmarkDoubleClicked = true;
                }
            }

            NewEditor.SelectionChanged += this.NewEditorOnSelectionChanged;
            _caretPositionBeforeDoubleClickChanges = null;
            return isBookmarkDoubleClicked;
        }

        /// <summary>
        /// Runs before each page is painted. Without a current document, the control's default
        /// painter is kept.
        /// </summary>
        private void NewEditorOnBeforePagePaint(object sender, BeforePagePaintEventArgs e)
        {
            if (this._currentDocumentService.CurrentDocument == null)
            {
                return;
            }

            // Rendering infos are rebuilt for every bookmark on each paint with the current
            // highlighting mode, so a mode change shows on the next repaint.
            var inputBookmarks = this.NewEditor.Document.GetAllBookmarks();
            var renderingInfos = inputBookmarks.Select(b => this._bookmarkRenderingInfoCreationService.CreateBookmarkRenderingInfo(
                this._currentDocumentService.CurrentDocument,
                b,
                this._applicationMenuViewModel.BookmarkHighlightingMode)).ToList();

            var painter = new EditorPagePainter(
                this.NewEditor,
                renderingInfos,
                this._applicationMenuViewModel.ShouldShowGridLines,
                this._applicationMenuViewModel.ApplicationModeState);
            e.Painter = painter;
            painter.InitializeExporter();
        }

        /// <summary>
        /// Builds the context menu in a fixed order: paste special and auto-tag, then subtotal and
        /// suppression items, then suggest-tags, roll-forward and split. Items passed through
        /// AddBarItemIfNeeded are left out in report automation mode.
        /// </summary>
        private void NewEditorOnPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            ReplacePasteCommandWithPasteSpecialCommand(e.Menu.Items);

            e.Customizations.Add(new BarItemSeparator());
            // Auto-tag, subtotal and suppression items are offered only for a text-selection menu.
            if (e.MenuType.HasFlag(RichEditMenuType.TextSelection))
            {
                var autoTag = new BarButtonItem
                {
                    Content = Properties.Resources.AutoTagTableContentButtonText,
                    Command = this._applicationMenuViewModel.AutoTagTableContentCommand,
                    Glyph = new BitmapImage(new Uri("/Images/Small/AutoTag.png", UriKind.Relative))
                };
                // Without taxonomy extension support, the single auto-tag button is added
                // directly; with it, the button is nested in a submenu beside the report-labels
                // command.
                BarItem singleAutoTagPrimaryItem = autoTag;

                // The comparison with true treats a missing current taxonomy the same as one
                // without extension support.
                if (this._taxonomyViewModel.CurrentTaxonomy?.IsTaxonomyExtensionSupported == true)
                {
                    var autoTagParentItem = new BarSubItem
                    {
                        Content = Properties.Resources.AutoTagContextMenuItemContent,
                        IsEnabled = this._documentEditorState.IsCurrentSegmentEditable,
                        Glyph = new BitmapImage(new Uri("/Images/Small/AutoTag.png", UriKind.Relative))
                    };

                    autoTagParentItem.Items.Add(autoTag);
                    autoTagParentItem.Items.Add(new BarButtonItem
                    {
                        Content = Properties.Resources.AutoTagPaneViewAddReportLabelsText,
                        Command = this._applicationMenuViewModel.AddReportLabelsContextMenuCommand,
                        Glyph = new BitmapImage(new Uri("/Images/RefineAutoTagIcon.png", UriKind.Relative))
                    });

                    singleAutoTagPrimaryItem = autoTagParentItem;
                }

                e.Customizations.Add(singleAutoTagPrimaryItem);

                // Subtotal creation is disabled, but still shown, when the current segment is not
                // editable.
                AddBarItemIfNeeded(this.IsNotInReportAutomationMode, new BarButtonItem
                {
                    Content = Properties.Resources.CustomContextMenuBuilderCreateSubtotal,
                    Command = this._applicationMenuViewModel.CreateSubtotalCommand,
                    IsEnabled = this._documentEditorState.IsCurrentSegmentEditable,
                    Glyph = new BitmapImage(new Uri("Images/Small/CreateSubtotal.png", UriKind.Relative))
                }, e);

                // Row and column suppression share the same three commands and differ only in the
                // ContentSuppressionType passed as the command parameter.
                AddBarItemIfNeeded(this.IsNotInReportAutomationMode, new BarSubItem
                {
                    Content = Properties.Resources.CustomContextMenuBuilderSuppressContent,
                    IsEnabled = this._documentEditorState.IsCurrentSegmentEditable,
                    Glyph = new BitmapImage(new Uri("/Images/Small/Right Red.png", UriKind.Relative)),
                    Items =
                    {
                        new BarButtonItem
                        {
                            Content = Properties.Resources.CustomContextMenuBuilderSuppressRow,
                            Command = this._applicationMenuViewModel.InsertSuppressionMarkerCommand,
                            CommandParameter = ContentSuppressionType.RowSuppression,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Suppress Row.png", UriKind.Relative))
                        },
                        new BarButtonItem
                        {
                            Content = Properties.Resources.CustomContextMenuBuilderEditRowSuppression,
                            Command = this._applicationMenuViewModel.EditSuppressionMarkerCommand,
                            CommandParameter = ContentSuppressionType.RowSuppression,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Suppress Row Edit.png", UriKind.Relative))
                        },
                        new BarButtonItem
                        {
                            Content = Properties.Resources.CustomContextMenuBuilderRemoveRowSuppression,
                            Command = this._applicationMenuViewModel.DeleteContentSuppressionMarkerCommand,
                            CommandParameter = ContentSuppressionType.RowSuppression,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Suppress Row Remove.png", UriKind.Relative))
                        },
                        new BarItemSeparator(),
                        new BarButtonItem
                        {
                            Content = Properties.Resources.CustomContextMenuBuilderSuppressColumn,
                            Command = this._applicationMenuViewModel.InsertSuppressionMarkerCommand,
                            CommandParameter = ContentSuppressionType.ColumnSuppression,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Suppress Column.png", UriKind.Relative))
                        },
                        new BarButtonItem
                        {
                            Content = Properties.Resources.CustomContextMenuBuilderEditColumnSuppression,
                            Command = this._applicationMenuViewModel.EditSuppressionMarkerCommand,
                            CommandParameter = ContentSuppressionType.ColumnSuppression,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Suppress Column Edit.png", UriKind.Relative))
                        },
                        new BarButtonItem
                        {
                            Content = Properties.Resources.CustomContextMenuBuilderRemoveColumnSuppression,
                            Command = this._applicationMenuViewModel.DeleteContentSuppressionMarkerCommand,
                            CommandParameter = ContentSuppressionType.ColumnSuppression,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Suppress Column Remove.png", UriKind.Relative))
                        },
                        new BarItemSeparator(),
                        new BarButtonItem
                        {
                            Content = Properties.Resources.AutoGenerateSuppressionRuleContextMenuItemContent,
                            Command = this._applicationMenuViewModel.AutoGenerateCustomSuppressionRuleCommand,
                            Glyph = new BitmapImage(new Uri("/Images/Small/Barcode Scanner Configuration.png", UriKind.Relative))
                        }
                    }
                }, e);
            }

            // Runs for every menu type, after the built-in paste item has been located and
            // extended.
            RemoveCreateBookmarkAndHyperlinkContextMenuItems(e.Menu.Items);

            // Executing moves focus to the primary tags viewer. It can execute only with a current
            // document, a suitable selection, a loaded taxonomy and non-blank selected text in the
            // current segment.
            e.Customizations.Add(new BarButtonItem
            {
                Content = Properties.Resources.CustomContextMenuContentBuilderSuggestTagsText + " (Ctrl+Shift+S)",
                Command = new DelegateCommand(_ =>
                {
                    this._applicationMenuViewModel.SetFocusCommand.Execute(SetFocusTo.TaxonomyPrimaryTagsViewer);
                }, _ =>
                {
                    if (this._currentDocumentService.CurrentDocument == null ||
                        !this.NewEditor.IsSuitableSelection())
                    {
                        return false;
                    }

                    var segmentContent = this._currentDocumentService.CurrentDocument.CurrentSegment.NewContent;
                    return this._taxonomyViewModel.TaxonomyLoaded && !string.IsNullOrWhiteSpace(segmentContent.GetText(segmentContent.Selection));
                }),

                Glyph = new BitmapImage(new Uri("/Images/Barcode Search.png", UriKind.Relative))
            });

            e.Customizations.Add(new BarItemSeparator());

            // Roll-forward setup is offered only for text selections, while the clear item below
            // appears for every menu type outside report automation.
            if (e.MenuType.HasFlag(RichEditMenuType.TextSelection))
            {
                AddBarItemIfNeeded(this.IsNotInReportAutomationMode, new BarSubItem
                {
                    Content = Properties.Resources.RollForwardContextMenuGroup,
                    IsEnabled = this._documentEditorState.IsCurrentSegmentEditable,
                    Glyph = new BitmapImage(new Uri("/Images/RollForward/SetRelationship.png", UriKind.Relative)),
                    Items =
                    {
                        new BarButtonItem
                        {
                            // The arguments capture the editor's document when the menu opens,
                            // together with whether rows or columns are grouped.
                            Content = Properties.Resources.RollForwardAmongstRowsContextMenuItem,
                            Command = this._setRollForwardRelationshipAmongstObjectsCommand.Command,
                            CommandParameter = new SetRollForwardRelationshipAmongstObjectsArgs(
                                this.NewEditor.Document,
                                TableGroupKind.Rows),
                            Glyph = new BitmapImage(new Uri("/Images/RollForward/AmongstRows.png", UriKind.Relative))
                        },
                        new BarButtonItem
                        {
                            Content = Properties.Resources.RollForwardAmongstColumnsContextMenuItem,
                            Command = this._setRollForwardRelationshipAmongstObjectsCommand.Command,
                            CommandParameter = new SetRollForwardRelationshipAmongstObjectsArgs(
                                this.NewEditor.Document,
                                TableGroupKind.Columns),
                            Glyph = new BitmapImage(new Uri("/Images/RollForward/AmongstColumns.png", UriKind.Relative))
                        }
                    }
                }, e);
            }

            AddBarItemIfNeeded(this.IsNotInReportAutomationMode, new BarButtonItem
            {
                Content = Properties.Resources.RollForwardClearMenuItem,
                Command = this._clearRollForwardRelationshipAmongstObjectsCommand.Command,
                IsEnabled = this._documentEditorState.IsCurrentSegmentEditable,
                Glyph = new BitmapImage(new Uri("/Images/RollForward/ClearRelationship.png", UriKind.Relative))
            }, e);

            // With an unsuitable selection, the split and custom-validation items are left out
            // entirely.
            if (!this.NewEditor.IsSuitableSelection())
            {
                return;
            }

            // Split is enabled by the editor mode being Editable, not by IsCurrentSegmentEditable
            // as the other items are.
            e.Customizations.Add(new BarButtonItem
            {
                Content = Properties.Resources.CustomContextMenuBuilderSplitDocumentSegment,
                Command = this._splitDocumentSegmentCommand,
                IsEnabled = this._documentEditorState.EditorMode == DocumentEditorMode.Editable,
                Glyph = new BitmapImage(new Uri("/Images/Small/SplitDocumentSegment.png", UriKind.Relative))
            });

            // Custom-validation items are disabled while the current document is linked to a
            // template.
            AddBarItemIfNeeded(this.IsNotInReportAutomationMode, new BarSubItem
            {
                Content = Properties.Resources.CustomContextMenuBuilderCustomValidationHeader,
                IsEnabled = !this._documentEditorState.IsCurrentDocumentLinkedToTemplate,
                Glyph = new BitmapImage(new Uri("/Images/Small/Barcode Scanner Configuration.png", UriKind.Relative)),
                Items =
                {
                    new BarButtonItem
                    {
                        Content = Properties.Resources.CustomContextMenuBuilderCustomValidationAdd,
                        Command = this._applicationMenuViewModel.AddCustomValidationRuleCommand,
                        Glyph = new BitmapImage(new Uri("/Images/Small/CustomValidations.png", UriKind.Relative))
                    },
                    new BarButtonItem
                    {
                        Content = Properties.Resources.CustomContextMenuBuilderCustomValidationAutoGenerate,
                        Command = this._applicationMenuViewModel.AutoGenerateCustomValidationsCommand,
                        Glyph = new BitmapImage(new Uri("/Images/Small/Barcode Scanner Configuration2.png", UriKind.Relative))
                    },
                    new BarButtonItem
                    {
                        Content = Properties.Resources.AutoGenerateSuppressionRuleContextMenuItemContent,
                        Command = this._applicationMenuViewModel.AutoGenerateCustomSuppressionRuleCommand,
                        Glyph = new BitmapImage(new Uri("/Images/Small/Right Red.png", UriKind.Relative))
                    }
                }
            }, e);
        }

        /// <summary>
        /// Raises the drag-visual event on every pass, then sets a drop cue for taxonomy payloads.
        /// The file command can override the effect with Move, and the event is always marked
        /// handled.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            DomainEvents.Raise(new ChangeExtendedTaxonomyHierarchyDragVisualContentRequestedEvent(e.Data, isEditor: true));
            var payloadData = DragDropPayloadManager.GetDataFromObject(e.Data, TaxonomyViewDragItem.Key) as TaxonomyViewDragItem;
            if (payloadData != null)
            {
                if (!this.DocumentEditorState.IsCurrentSegmentEditable)
                {
                    // In a read-only segment the cue is cleared with explanatory text; OnDrop then
                    // ignores the drop because its action is NotSet.
                    payloadData.DragCueAction = TaxonomyViewDragCueAction.NotSet;
                    payloadData.DragCueText = "Segment content is read-only";
                }
                else if (this._documentEditorTypeService.EditorType != Telerik.Windows.Documents.UI.DocumentEditorType.Main || this.ShiftModifier)
                {
                    payloadData.DragCueAction = TaxonomyViewDragCueAction.NotSet;
                    payloadData.DragCueText = string.Empty;
                }
                else
                {
                    var editor = ((EditorView)sender).NewEditor;
                    Point point = e.GetPosition(editor);

                    // Pixels become hundredths of a millimetre and are then divided by 1000,
                    // giving centimetres to match the Unit set in the constructor. For example,
                    // 2540 hundredths of a millimetre becomes 2.54.
                    float x = Units.PixelsToHundredthsOfMillimeter((int)point.X, editor.DpiX) / 1000f;
                    float y = Units.PixelsToHundredthsOfMillimeter((int)point.Y, editor.DpiY) / 1000f;
                    // When the direct lookup finds no position, a layout hit test finds the
                    // nearest character instead.
                    DocumentPosition currentPos = editor.GetPositionFromPoint(new System.Drawing.PointF(x, y)) ??
                                                   GetNearestPositionFromPoint(editor, new System.Drawing.Point((int)point.X, (int)point.Y));

                    // With no position found or an unsuitable selection, the method returns before
                    // setting effects, and neither the file-command check nor Handled runs.
                    if (currentPos == null || !editor.IsSuitableSelection())
                    {
                        return;
                    }

                    // Whether the drop point lies inside any table is one input to the tooltip
                    // text and cue action.
                    var isPositionInsideTable = editor.Document.Tables.Any(t => t.Range.Contains(currentPos));

                    var tooltipContent = ((EditorViewModel)this.DataContext).GetDragTooltipContent(
                        isPositionInsideTable,
                        this.CtrlModifier,
                        this.AltModifier,
                        payloadData.PrimaryTag);

                    payloadData.DragCueText = tooltipContent.DragCueTooltipText;
                    payloadData.DragCueAction = tooltipContent.Action;
                }

                // Gives Copy only for an editable segment in the main editor; otherwise the effect
                // is None.
                e.Effects = this.GetDragOverEffects();
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            
            // Checked for every drag, taxonomy payload or not, so an accepted file drag always
            // shows Move.
            if (this.DropRAFileCommand.CanExecute(e.Data))
            {
                e.Effects = DragDropEffects.Move;
            }

            e.Handled = true;
        }

        /// <summary>
        /// A tag drop happens only when Shift is not held and the drag-over pass left a cue action
        /// other than NotSet. The drop position is recomputed exactly as in OnDragOver.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs args)
        {
            if(DragDropPayloadManager.GetDataFromObject(args.Data, TaxonomyViewDragItem.Key) is TaxonomyViewDragItem payloadData &&
                !this.ShiftModifier &&
                payloadData.DragCueAction != TaxonomyViewDragCueAction.NotSet)
            {
                var editor = ((EditorView)sender).NewEditor;
                Point point = args.GetPosition(editor);

                float x = Units.PixelsToHundredthsOfMillimeter((int) point.X, editor.DpiX) / 1000f;
                float y = Units.PixelsToHundredthsOfMillimeter((int) point.Y, editor.DpiY) / 1000f;
                DocumentPosition currentPos = editor.GetPositionFromPoint(new System.Drawing.PointF(x, y)) ??
                                              GetNearestPositionFromPoint(editor, new System.Drawing.Point((int) point.X, (int) point.Y));

                // An early return here also skips the file-command drop and leaves the event
                // unhandled.
                if (currentPos == null || !editor.IsSuitableSelection())
                {
                    return;
                }
                
                var evm = (EditorViewModel) this.DataContext;
                // The payload is hidden before the drop work is queued on the context. Ctrl and
                // Alt are read inside the lambda, so their state is taken when the context runs
                // it.
                payloadData.IsVisible = false;
                this._context.Invoke(async () => await evm.PerformDropTagAsync(editor.Document, currentPos, this.CtrlModifier, this.AltModifier, payloadData.PrimaryTag));
            }

            // Independent of the tag drop, so both can run for one drop when the data carries
            // both.
            if (this.DropRAFileCommand.CanExecute(args.Data))
            {
                this.DropRAFileCommand.Execute(args.Data);
            }
            args.Handled = true;
        }

        public IDocumentEditorState DocumentEditorState { get; }

        /// <summary>
        /// Returns false only when the position lies inside a read-only bookmark; an editable
        /// bookmark or a position outside the range gives true.
        /// </summary>
        private bool IsPositionOutsideReadonlyBookmark(Bookmark bookmark, DocumentPosition position)
        {
            return !bookmark.Range.Contains(position) || !IsReadOnly(bookmark);
        }

        /// <summary>
        /// Looks up the bookmark's tag anchor in the current document. No anchor id, no current
        /// document or no matching anchor all count as not read-only.
        /// </summary>
        private bool IsReadOnly(Bookmark bookmark)
        {
            if (bookmark.TryGetTagAnchorId(out string anchorId))
            {
                return this._currentDocumentService.CurrentDocument?
                    .TagAnchors.TryFind(anchorId)?.IsReadOnly == true;
            }

            return false;
        }

        /// <summary>
        /// Finds the built-in item whose text is exactly Paste and inserts a paste-special submenu
        /// right after it, keeping the original. If no such item exists, the menu is unchanged.
        /// </summary>
        private void ReplacePasteCommandWithPasteSpecialCommand(CommonBarItemCollection menuItems)
        {
            int index = menuItems.IndexOf(menuItems.FirstOrDefault(i => (i as RichEditMenuItem)?.Content.ToString() == "Paste"));
            if (index < 0)
            {
                return;
            }

            // Moves the insert point one past Paste; for Paste at index 2, the submenu lands at
            // index 3.
            index++;

            menuItems.Insert(index, new BarSubItem
            {
                Content = Properties.Resources.ApplicationMenuViewHomePasteSpecial,
                IsEnabled = this._documentEditorState.IsCurrentSegmentEditable,
                Glyph = new BitmapImage(new Uri("pack://application:,,,/GalveRia.Professional;component/Images/RichEdit/pastespecial_16x16.png", UriKind.RelativeOrAbsolute)),
                Items =
                {
                    new BarButtonItem
                    {
                        Content = Properties.Resources.ApplicationMenuViewHomePasteSpecial,
                        Command = RichEditUICommand.EditPasteSpecial,
                        CommandParameter = NewEditor,
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/GalveRia.Professional;component/Images/RichEdit/pastespecial_16x16.png", UriKind.RelativeOrAbsolute))
                    },
                    new BarButtonItem
                    {
                        Content = Properties.Resources.ApplicationMenuViewHomePasteTabularInformation,
                        Command = this._applicationMenuViewModel.PasteTabularInformationCommand,
                        Glyph = new BitmapImage(new Uri("/Images/Small/InsertIntoTable.png", UriKind.Relative))
                    },
                }
            });
        }

        /// <summary>
        /// Removes built-in items by their display text. The hyperlink item is removed alone, and
        /// the bookmark item is removed together with the entry right after it.
        /// </summary>
        private static void RemoveCreateBookmarkAndHyperlinkContextMenuItems(CommonBarItemCollection menuItems)
        {
            int index = menuItems.IndexOf(menuItems.FirstOrDefault(i => (i as RichEditMenuItem)?.Content.ToString() == "CreateHyperlink"));
            if (index >= 0)
            {
                menuItems.RemoveAt(index);
            }

            index = menuItems.IndexOf(menuItems.FirstOrDefault(i => (i as RichEditMenuItem)?.Content.ToString() == "Create Bookmark"));
            if (index < 0)
            {
                return;
            }

            menuItems.RemoveAt(index);
            // Remove the separator after the item
            menuItems.RemoveAt(index);
        }

        /// <summary>
        /// Used when no document position exists directly under the point. It takes the layout
        /// position under the point, or the first visible page with the point in document units. It
        /// then hit-tests that page, ignoring extra horizontal space.
        /// </summary>
        private static DocumentPosition GetNearestPositionFromPoint(RichEditControl richEditControl, System.Drawing.Point hitPoint)
        {
            PageLayoutPosition hitPosition = richEditControl.ActiveView.GetDocumentLayoutPosition(hitPoint) ?? 
                                             new PageLayoutPosition(richEditControl.ActiveView.GetVisiblePageLayoutInfos()[0].PageIndex, Units.PixelsToDocuments(hitPoint, richEditControl.DpiX, richEditControl.DpiY));
            int pageIndex = hitPosition.PageIndex;
            System.Drawing.Point position = hitPosition.Position;
            LayoutPage page = richEditControl.DocumentLayout.GetPage(pageIndex);
            var hitTestManager = new DevExpress.XtraRichEdit.HitTestManager(richEditControl.DocumentLayout);
            var hitTestResult = hitTestManager.HitTest(page, position, DevExpress.XtraRichEdit.HitTestSearchOption.IgnoreExtraSpaceX);
            // Only a hit on a character box in the main body yields a position, at the start of
            // that character's range; anything else returns null.
            if (hitTestResult != null)
            {
                LayoutElement element = hitTestResult.LayoutElement;
                if (IsCursorOnMainDocument(element))
                {
                    var targetPos = ((CharacterBox)element).Range;
                    return richEditControl.Document.CreatePosition(targetPos.Start);
                }
            }

            return null;
        }

        /// <summary>
        /// A character box counts as main-document text unless it sits inside a header or footer,
        /// footnote or endnote material, or a text box.
        /// </summary>
        private static bool IsCursorOnMainDocument(LayoutElement element)
        {
            bool HasFootnoteRelatedParent(LayoutElement layoutElement)
            {
                return layoutElement.GetParentByType<LayoutFootnote>() != null
                       || layoutElement.GetParentByType<LayoutFootnoteSeparator>() != null
                       || layoutElement.GetParentByType<LayoutFootnoteContinuationNotice>() != null
                       || layoutElement.GetParentByType<LayoutFootnoteContinuationSeparator>() != null;
            }

            bool HasEndnoteRelatedParent(LayoutElement layoutElement)
            {
                return layoutElement.GetParentByType<LayoutEndnote>() != null
                       || layoutElement.GetParentByType<LayoutEndnoteSeparator>() != null
                       || layoutElement.GetParentByType<LayoutEndnoteContinuationNotice>() != null
                       || layoutElement.GetParentByType<LayoutEndnoteContinuationSeparator>() != null;
            }

            return element.Type == LayoutType.CharacterBox
                && element.GetParentByType<LayoutHeaderFooterBase>() == null
                && !HasFootnoteRelatedParent(element)
                && !HasEndnoteRelatedParent(element)
                && element.GetParentByType<LayoutTextBox>() == null;
        }

        /// <summary>
        /// Shares the rule used for taxonomy drags: editable segment and main editor give Copy,
        /// anything else gives None.
        /// </summary>
        private System.Windows.DragDropEffects GetDragOverEffects()
        {
            if (!this.DocumentEditorState.IsCurrentSegmentEditable ||
                this._documentEditorTypeService.EditorType != Telerik.Windows.Documents.UI.DocumentEditorType.Main)
            {
                return DragDropEffects.None;
            }
            else
            {
                return DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Passed as a Func&lt;bool&gt; to AddBarItemIfNeeded, so the mode is read each time a
        /// context menu is built.
        /// </summary>
        private bool IsNotInReportAutomationMode()
        {
            return this._applicationMenuViewModel.ApplicationModeState != ApplicationMode.ReportAutomation;
        }

        /// <summary>
        /// Evaluates the condition once, while the menu opens; the item is either added to the
        /// customizations or dropped.
        /// </summary>
        private static void AddBarItemIfNeeded(Func<bool> shouldAdd, DevExpress.Xpf.Bars.IBarManagerControllerAction barItem, PopupMenuShowingEventArgs eventArgs)
        {
            if (shouldAdd())
            {
                eventArgs.Customizations.Add(barItem);
            }
        }
    }
}
