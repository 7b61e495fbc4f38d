/*
 * Drives the document editor. Setting the view points the shared late-bound command slots at
 * command objects resolved from the Unity container. Dragging a taxonomy node over the editor
 * produces a tooltip and a drop action, and dropping it tags the selection, then may open a data
 * adaptor edit and refresh inline tags. Initialise must run before any drag or drop call, because
 * the taxonomy model and validation service stay null until then. View must be set before a
 * current-document change is handled, because Handle calls straight into View.NewEditor.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using Common.DevExpressExtensions;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using EnsureThat;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;
using GalveRia.Commands.Tagging;
using GalveRia.Commands.Tuple;
using Data;
using Data.Events;
using Excel.Adaptors;
using GalveRia.Interfaces;
using Services;
using Services.Application.Contracts.MessageService;
using Services.CalculationAdaptor;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;
using Services.Contracts.Events;
using Services.Contracts.Taxonomy;
using Services.Contracts.Validation;
using Services.Interfaces;
using Services.Presentation.Contracts;
using Tagging.Contracts;
using GalveRia.ViewModelInfrastructure;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.UI;
using DevExpress.XtraRichEdit;
using TaxonomyData;

namespace GalveRia
{
    public partial class EditorViewModel : ViewModel, IDocumentEditorStateAware, IHandles<CurrentDocumentChangedEvent>
    {
        #region Fields

        /// <summary>
        /// Menu-level model that this class relies on for print preview, spell-check setting, tag
        /// creation mode, current document, the data adaptor dialog command and inline tag refresh.
        /// </summary>
        private readonly ApplicationMenuViewModel _avm;

        private readonly IUnityContainer _container;
        private readonly IDataService _dataService;
        private readonly ILicensingService _licenseService;
        private readonly ITaxonomyService _taxonomyService;
        private readonly ITagValuePositioningService _tagValuePositioningService;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IMessageService _messageService;
        private readonly IApplicationModeState _applicationModeState;

        /// <summary>
        /// Both are filled only by Initialise from the service locator, not by the constructor, so
        /// GetDataType and PerformDropTagAsync dereference null if Initialise has not run.
        /// </summary>
        private TaxonomyViewModel _tvm;
        private IValidationService _vs;

        #endregion

        #region Commands

        /// <summary>
        /// These slots are static, so every EditorViewModel instance shares them; whichever
        /// instance last sets View or runs its constructor decides what each slot is bound to.
        /// </summary>
        public static readonly LateBindCommand AlternateTagSelection = new LateBindCommand();

        public static readonly LateBindCommand TagSelection = new LateBindCommand();
        public static readonly LateBindCommand DeleteSelectedTags = new LateBindCommand();
        public static readonly LateBindCommand CreateTuple = new LateBindCommand();
        public static readonly LateBindCommand DeleteTuple = new LateBindCommand();
        public static readonly LateBindCommand PrintPreviewFile = new LateBindCommand();
        public static readonly LateBindCommand FindAndReplaceDialog = new LateBindCommand();

        /// <summary>
        /// Caches for lazily resolved commands, so repeated property reads return the same instance
        /// that was bound to the static slots.
        /// </summary>
        private ICommand _alternateTagSelectionCommand;
        private ITagSelectionCommand _tagSelectionCommand;
        private ICommand _deleteSelectedTagsCommand;

        private RichTextBoxCommandWrapper<ShowFindReplaceDialogCommand> _showFindReplaceDialogCommand;
        public ICommand ShowFindReplaceDialogCommand
        {
            get => _showFindReplaceDialogCommand;
            set
            {
                // The cast means only a RichTextBoxCommandWrapper<ShowFindReplaceDialogCommand>
                // (or null) can be assigned; any other ICommand throws InvalidCastException before
                // the slot is rebound.
                _showFindReplaceDialogCommand = (RichTextBoxCommandWrapper<ShowFindReplaceDialogCommand>) value;
                FindAndReplaceDialog.BoundCommand = _showFindReplaceDialogCommand;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resolved from the container on first read and then reused, so later reads hand out the
        /// same object the static slot holds.
        /// </summary>
        public ICommand AlternateTagSelectionCommand =>
            _alternateTagSelectionCommand ?? (_alternateTagSelectionCommand = _container.Resolve<IAlternateTagSelectionCommand>());

        public ITagSelectionCommand TagSelectionCommand =>
            _tagSelectionCommand ?? (_tagSelectionCommand = _container.Resolve<ITagSelectionCommand>());

        private ICommand DeleteSelectedTagsCommand =>
            _deleteSelectedTagsCommand ?? (_deleteSelectedTagsCommand = _container.Resolve<IDeleteSelectedTagsCommand>());

        /// <summary>
        /// Unlike the cached commands above, each read of these two properties resolves again from
        /// the container; the View setter reads each once, so every View assignment binds a newly
        /// resolved tuple command.
        /// </summary>
        private ICommand CreateTupleCommand => _container.Resolve<CreateTupleCommand>();

        private ICommand DeleteTupleCommand => _container.Resolve<DeleteTupleCommand>();
        #endregion

        #region View Management
        private IEditorView _view;
        public IEditorView View
        {
            get => _view;
            set
            {
                _view = value;
                // Registering the view as a container-controlled singleton before the commands
                // below are resolved means any type resolved from the container afterwards that
                // asks for IEditorView receives this view; assigning View again replaces the
                // registration.
                _container.RegisterInstance(_view, new ContainerControlledLifetimeManager());

                // Bind the commands to the ViewModel
                AlternateTagSelection.BoundCommand = AlternateTagSelectionCommand;
                TagSelection.BoundCommand = TagSelectionCommand;
                DeleteSelectedTags.BoundCommand = DeleteSelectedTagsCommand;
                CreateTuple.BoundCommand = CreateTupleCommand;
                DeleteTuple.BoundCommand = DeleteTupleCommand;
            }
        }

        /// <summary>
        /// Read through from the current document service on each access, not cached here; Handle
        /// raises PropertyChanged for it when the current document changes.
        /// </summary>
        public IRatDocument Document => _currentDocumentService.CurrentDocument;

        private bool _isWorking;

        public bool IsWorking
        {
            get => _isWorking;
            set
            {
                _isWorking = value;
                this.OnPropertyChanged();
            }
        }

        public TimeSpan DisplayAfter => TimeSpan.FromMilliseconds(1);

        /// <summary>
        /// Both rulers start visible and only change when UpdateRulersVisibility runs on a
        /// current-document change.
        /// </summary>
        RichEditRulerVisibility _horizontalRulerVisibility = RichEditRulerVisibility.Visible;
        RichEditRulerVisibility _verticalRulerVisibility = RichEditRulerVisibility.Visible;

        private string _busyMessage;
        public string BusyMessage
        {
            get => _busyMessage;
            set
            {
                _busyMessage = value;
                this.OnPropertyChanged();
            }
        }

        public RichEditRulerVisibility HorizontalRulerVisibility {
            get { return _horizontalRulerVisibility; }
            set { SetValue(ref _horizontalRulerVisibility, value);}
        }

        public RichEditRulerVisibility VerticalRulerVisibility {
            get { return _verticalRulerVisibility; }
            set { SetValue(ref _verticalRulerVisibility, value);}
        }

        /// <summary>
        /// Forwarded from the menu model; the weak handler added in the constructor re-raises this
        /// property whenever the menu model reports the same property name.
        /// </summary>
        public bool ShouldSpellCheckAsYouType => _avm.ShouldSpellCheckAsYouType;

        #endregion

        /// <summary>
        /// Stores the services, binds the print preview slot to a delegate command with its own
        /// enablement check, and subscribes to spell-check changes on the menu model.
        /// </summary>
        public EditorViewModel(ApplicationMenuViewModel avm, IUnityContainer container, ILicensingService licenseService, ITaxonomyService taxonomyService, IDataService dataService, IDocumentEditorState documentEditorState, ITagValuePositioningService tagValuePositioningService, ICurrentDocumentService currentDocumentService, IMessageService messageService,IApplicationModeState applicationModeState)
        {
            Ensure.That(avm, nameof(avm)).IsNotNull();
            Ensure.That(container, nameof(container)).IsNotNull();
            Ensure.That(dataService, nameof(dataService)).IsNotNull();
            Ensure.That(licenseService, nameof(licenseService)).IsNotNull();
            Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(tagValuePositioningService, nameof(tagValuePositioningService)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();

            _container = container;
            _avm = avm;
            _dataService = dataService;
            _licenseService = licenseService;
            _taxonomyService = taxonomyService;
            _tagValuePositioningService = tagValuePositioningService;
            _currentDocumentService = currentDocumentService;
            _messageService = messageService;
            _applicationModeState = applicationModeState;

            DocumentEditorState = documentEditorState;

            // The can-execute delegate lets the bound print preview command disable itself, based
            // on the document, busy state and licence checks below.
            PrintPreviewFile.BoundCommand = new DelegateCommand(ExecutePrintPreviewCommand, CanExecutePrintPreviewCommand);
            // At construction the backing field has not been assigned yet, so this binds whatever
            // ShowFindReplaceDialogCommand returns then. Setting the property later rebinds
            // FindAndReplaceDialog.
            FindAndReplaceDialog.BoundCommand = ShowFindReplaceDialogCommand;
            // PropertyChangedEventManager holds the subscription weakly and filters on the given
            // property name, so only a ShouldSpellCheckAsYouType change on the menu model reaches
            // this handler.
            PropertyChangedEventManager.AddHandler(_avm, (_, __) =>
            {
                OnPropertyChanged(nameof(ShouldSpellCheckAsYouType));
            }, nameof(ShouldSpellCheckAsYouType));
        }

        /// <summary>
        /// Checks the menu model's own print preview command before running it, so this command's
        /// enablement and the menu command's enablement both have to allow it; both calls pass a
        /// null parameter.
        /// </summary>
        public void ExecutePrintPreviewCommand(object parameter)
        {
            if (!_avm.PrintPreviewDocumentCommand.CanExecute(null))
            {
                return;
            }
            _avm.PrintPreviewDocumentCommand.Execute(null);
        }

        /// <summary>
        /// Enabled only with a document open in the menu model, the menu model not busy, and a Full
        /// licence.
        /// </summary>
        private bool CanExecutePrintPreviewCommand(object parameter)
        {
            return _avm.CurrentDocument != null && !_avm.IsWorking && _licenseService.CheckAccess(LicenseType.Full);
        }

        /// <summary>
        /// Pulls the taxonomy view model and validation service from the service locator; drag
        /// tooltips and drops need both.
        /// </summary>
        internal void Initialise()
        {
            _tvm = ServiceLocator.Current.GetInstance<TaxonomyViewModel>();
            _vs = ServiceLocator.Current.GetInstance<IValidationService>();
        }

        public void ForceCursorToReportRaiseEvent()
        {
            View.NewEditor.Focus();
        }

        /// <summary>
        /// Works out the tag data type. For a data tag type the taxonomy service supplies the
        /// actual type for the given data object, otherwise the payload type is used as is. The ID
        /// is empty for an unnamed payload and the taxonomy's unique ID otherwise; e.g. Name ""
        /// gives ID "", while Name "Revenue" gives _tvm.TaxonomyId.UniqueId. The validation service
        /// maps the pair to a DataType.
        /// </summary>
        private Data.Enums.DataType GetDataType(IGenericDataObject dataObject, TaxonomyNodeBase payload)
        {
            var actualType = _taxonomyService.IsDataTagType(_currentDocumentService.CurrentDocument, payload.Type)
                ? _taxonomyService.GetDataTagActualType(_currentDocumentService.CurrentDocument, dataObject, payload.Type)
                : payload.Type;
            var actualID = string.IsNullOrEmpty(payload.Name) ? string.Empty : _tvm.TaxonomyId.UniqueId;

            return _vs.GetTagDataType(actualType, actualID);
        }

        /// <summary>
        /// Both overloads compute the same result; they differ only in whether the inside-table
        /// flag comes in as a bool or is read from a Telerik DocumentPosition. A name of only
        /// spaces counts as named for the ID in GetDataType but as unnamed here, since this check
        /// uses IsNullOrWhiteSpace.
        /// </summary>
        internal TaxonomyDragCueVisualContent GetDragTooltipContent(bool isPositionInsideTable, bool isCtrlPressed,
            bool isAltPressed, TaxonomyNodeBase payload)
        {
            var dataType = GetDataType(null, payload);

            // These defaults are always overwritten, because both helpers assign in every branch
            // including default, so NotSet is never returned.
            var dragCueTooltipText = String.Empty;
            var dragCueAction = TaxonomyViewDragCueAction.NotSet;

            if (isPositionInsideTable)
            {
                ProcessForInsideTheTable(dataType, !string.IsNullOrWhiteSpace(payload.Name), isCtrlPressed, isAltPressed, ref dragCueTooltipText, ref dragCueAction);
            }
            else
            {
                ProcessForOutsideTheTable(dataType, isCtrlPressed, isAltPressed, ref dragCueTooltipText, ref dragCueAction);
            }

            return new TaxonomyDragCueVisualContent
            {
                Action = dragCueAction,
                DragCueTooltipText = dragCueTooltipText
            };
        }

        internal TaxonomyDragCueVisualContent GetDragTooltipContent(Telerik.Windows.Documents.DocumentPosition documentPosition, bool isCtrlPressed , bool isAltPressed, TaxonomyNodeBase payload)
        {
            // Same flow as the overload above, with the inside-table test taken from
            // documentPosition.
            var dataType = GetDataType(null, payload);

            var dragCueTooltipText = String.Empty;
            TaxonomyViewDragCueAction dragCueAction = TaxonomyViewDragCueAction.NotSet;

            if (documentPosition.IsPositionInsideTable)
            {
                ProcessForInsideTheTable(dataType,
                    !string.IsNullOrWhiteSpace(payload.Name), isCtrlPressed, isAltPressed, ref dragCueTooltipText, ref dragCueAction);
            }
            else
            {
                ProcessForOutsideTheTable(dataType,isCtrlPressed, isAltPressed,  ref dragCueTooltipText, ref dragCueAction);
            }

            return new TaxonomyDragCueVisualContent
                {
                    Action = dragCueAction,
                    DragCueTooltipText = dragCueTooltipText
                };
        }

        /// <summary>
        /// In a table cell a figure or date takes the cell, Ctrl and Alt placing it to the right
        /// in the active or the alternating tagging period; text takes its paragraph when the tag
        /// is named, else the word.
        /// </summary>
        private static void ProcessForInsideTheTable(Data.Enums.DataType dataType, bool isNamedTag, bool isCtrlPressed, bool isAltPressed,
            ref string dragCueTooltipText, ref TaxonomyViewDragCueAction dragCueAction)
        {
            // Modifiers change only the tooltip text, never the action: Numeric and Date stay
            // TagTableCell. Ctrl is tested before Alt, so pressing both shows the active tagging
            // period text.
            switch (dataType)
            {
                case Data.Enums.DataType.Numeric:
                    dragCueAction = TaxonomyViewDragCueAction.TagTableCell;
                    dragCueTooltipText = isCtrlPressed ? Properties.Resources.EditorViewModelNumericTagCellPlusRightToTheActiveTaggingPeriodDragToolTip
                        : isAltPressed ? Properties.Resources.EditorViewModelNumericTagCellPlusRightToTheAlternatingTaggingPeriodDragToolTip
                        : Properties.Resources.EditorViewModelNumericTagCellDragToolTip;
                    break;
                case Data.Enums.DataType.Date:
                    dragCueAction = TaxonomyViewDragCueAction.TagTableCell;
                    dragCueTooltipText = isCtrlPressed ? Properties.Resources.EditorViewModelDateTagCellPlusRightToTheActiveTaggingPeriodDragToolTip
                        : isAltPressed ? Properties.Resources.EditorViewModelDateTagCellPlusRightToTheAlternatingTaggingPeriodDragToolTip
                        : Properties.Resources.EditorViewModelDateTagCellDragToolTip;
                    break;
                case Data.Enums.DataType.Enumeration:
                    dragCueAction = TaxonomyViewDragCueAction.TagTableCell;
                    dragCueTooltipText = Properties.Resources.EditorViewModelEnumerationTagCellDragToolTip;
                    break;
                // In a table an Event type always shows the segment cue, whatever keys are held.
                case Data.Enums.DataType.Event:
                    dragCueAction = TaxonomyViewDragCueAction.TagSegmentItem;
                    dragCueTooltipText = Properties.Resources.EditorViewModelTagSegmentItemDragToolTip;
                    break;
                default:
                    // Text and any DataType not listed above fall here; e.g. a named text tag
                    // gives TagParagraph, an unnamed one TagWord.
                    dragCueAction = isNamedTag ? TaxonomyViewDragCueAction.TagParagraph : TaxonomyViewDragCueAction.TagWord;
                    dragCueTooltipText = isNamedTag ? Properties.Resources.EditorViewModelTextTagParagraphDragToolTip : Properties.Resources.EditorViewModelTextTagWordDragToolTip;
                    break;
            }
        }

        /// <summary>
        /// Outside a table a figure, date or list value takes the word; text takes its paragraph,
        /// or the word with Ctrl; Alt on an event tag asks for the segment.
        /// </summary>
        private static void ProcessForOutsideTheTable(Data.Enums.DataType dataType, bool isCtrlPressed, bool isAltPressed,
            ref string dragCueTooltipText, ref TaxonomyViewDragCueAction dragCueAction)
        {
            switch (dataType)
            {
                case Data.Enums.DataType.Numeric:
                    dragCueAction = TaxonomyViewDragCueAction.TagWord;
                    dragCueTooltipText = Properties.Resources.EditorViewModelNumericTagWordNonTableDragToolTip;
                    break;
                case Data.Enums.DataType.Date:
                    dragCueAction = TaxonomyViewDragCueAction.TagWord;
                    dragCueTooltipText = Properties.Resources.EditorViewModelDateTagWordNonTableDragToolTip;
                    break;
                case Data.Enums.DataType.Enumeration:
                    dragCueAction = TaxonomyViewDragCueAction.TagWord;
                    dragCueTooltipText = Properties.Resources.EditorViewModelEnumerationTagWordDragToolTip;
                    break;
                // The guard sends Event here only for Alt without Ctrl; any other Event drag falls
                // to default, e.g. Event with Ctrl+Alt gives TagWord, and Event with no keys gives
                // TagParagraph.
                case Data.Enums.DataType.Event when isAltPressed && !isCtrlPressed:
                    dragCueAction = TaxonomyViewDragCueAction.TagSegmentItem;
                    dragCueTooltipText = Properties.Resources.EditorViewModelTagSegmentItemDragToolTip;
                    break;
                default:
                    // Ctrl narrows text tagging from paragraph to word outside tables.
                    dragCueAction = isCtrlPressed ? TaxonomyViewDragCueAction.TagWord : TaxonomyViewDragCueAction.TagParagraph;
                    dragCueTooltipText = isCtrlPressed ? Properties.Resources.EditorViewModelTextTagWordDragToolTip : Properties.Resources.EditorViewModelTextTagParagraphNonTableDragToolTip;
                    break;
            }
        }

        internal async Task PerformDropTagAsync(DevExpress.XtraRichEdit.API.Native.Document document, DevExpress.XtraRichEdit.API.Native.DocumentPosition documentPosition,
            bool isCtrlPressed, bool isAltPressed,TaxonomyNodeBase payload)
        {
            // Alt alone on a named Event tag asks for the current segment to be tagged through a
            // domain event and ends the drop without tagging the selection; an unnamed Event, or
            // any other type, goes on to normal tagging.
            var isBreakTagAndInsertNewTagOperation = !isCtrlPressed && isAltPressed;

            if (isBreakTagAndInsertNewTagOperation)
            {
                var enumDataType = this.GetDataType(null, payload);
                if (enumDataType == Data.Enums.DataType.Event && !string.IsNullOrWhiteSpace(payload.Name))
                {
                    DomainEvents.Raise(new TagSegmentItemRequestedEvent(_currentDocumentService.CurrentDocument.CurrentSegment.SegmentId));
                    return;
                }
            }

            // Repeats GetDataType inline with a null data object, because the positioning service
            // also needs the actual type and ID.
            var actualType = _taxonomyService.IsDataTagType(_currentDocumentService.CurrentDocument, payload.Type)
                ? _taxonomyService.GetDataTagActualType(_currentDocumentService.CurrentDocument, null, payload.Type)
                : payload.Type;

            var actualID = string.IsNullOrEmpty(payload.Name) ? string.Empty : _tvm.TaxonomyId.UniqueId;

            var dataType = _vs.GetTagDataType(actualType, actualID);

            // Calculate the tagging parameters
            var taggingParameters = _tagValuePositioningService.UpdateSelectionPositionBeforeTagging(document, documentPosition, dataType, actualID, actualType, isCtrlPressed, isAltPressed);
            var bookmarkUpdated = false;

            // Both branches try the same tag selection command. They differ only when it cannot
            // execute: outside tag creation mode an error message is shown, while in tag creation
            // mode a header, footer or comment editor just has its selection cleared, with no
            // message.
            if (!_avm.IsInTagCreationMode)
            {
                if (TagSelectionCommand.CanExecute(taggingParameters))
                {
                    await TagSelectionCommand.ExecuteAsync(taggingParameters);
                    bookmarkUpdated = true; // It could have but we do not known
                }
                else
                {
                    // Message choice: Full licence in RunTime mode shows message 1; Full licence
                    // in any other mode shows message 1, a blank line, then message 2; without a
                    // Full licence the cannot-tag message is shown.
                    _messageService.ShowError(_licenseService.CheckAccess(LicenseType.Full)
                        ? _avm.ApplicationModeState == ApplicationMode.RunTime
                            ? Properties.Resources.InsertTagCommandTagExistingModeMessage1
                            : Properties.Resources.InsertTagCommandTagExistingModeMessage1 +
                              "\r\n\r\n" +
                              Properties.Resources.InsertTagCommandTagExistingModeMessage2
                        : Properties.Resources.InsertTagCommandCannotTagTryAgainMessage);
                }
            }
            else
            {
                if (TagSelectionCommand.CanExecute(taggingParameters))
                {
                    await TagSelectionCommand.ExecuteAsync(taggingParameters);
                    bookmarkUpdated = true; // It could have but we do not known
                }
                else
                    if (_avm.ActiveDocumentEditorType == DocumentEditorType.Header || 
                        _avm.ActiveDocumentEditorType == DocumentEditorType.Footer ||
                        _avm.ActiveDocumentEditorType == DocumentEditorType.Comment)
                    {
                        _avm.Editor.ActiveDocumentEditor.Document.Selection.Clear();
                    }
            }

            // The remaining steps run only after a successful tag command. Each later check that
            // fails ends the drop without error.
            if (!bookmarkUpdated)
            {
                return;
            }

            // Collects tag anchor IDs from anchor bookmarks overlapping every selection; when
            // several exist only the first is used below.
            var modifiedBookmarkList = document.Selections.SelectMany(s => document.Bookmarks.Get(s).Where(b => b.IsAnchorBookmark())
                    .Select(b => b.GetTagAnchorId())
            ).ToList();

            if (modifiedBookmarkList.IsEmpty())
            {
                return;
            }

            // TryFind lets a missing anchor come back as null, which the null-conditional check
            // below turns into an early return.
            var tagAnchor = _avm.CurrentDocument.TagAnchors.TryFind(modifiedBookmarkList.First());

            if (tagAnchor?.Data == null)
            {
                return;
            }

            // The adaptor is looked up by the anchor data's adaptor type name; OpenSingleEdit
            // returning false stops before any dialog or update.
            var adaptor = _dataService.GetAdaptor(tagAnchor.Data.AdaptorType);

            if (!adaptor.OpenSingleEdit(payload.Type))
            {
                return;
            }

            // Selection change is forced before the dialog check, which reads the menu model's
            // contextual selected tag data object rather than tagAnchor.Data.
            _avm.ForceSelectionChanged();

            if (_avm.ShowDataAdaptorDialogCommand.CanExecute(null) && DoesAdaptorRequireShowingDataAdaptorDialog())
            {
                // The dialog is told the old adaptor was the manual one and the new one is the
                // anchor's adaptor type.
                _avm.ShowDataAdaptorDialogCommand.Execute(new ShowDataAdaptorDialogParameter
                {
                    NewAdaptorType = tagAnchor.Data.AdaptorType,
                    OldAdaptorType = typeof(ManualDataAdaptor).FullName
                });
            }

            // A false result from UpdateAfterSingleEdit skips the inline tag refresh.
            if (!adaptor.UpdateAfterSingleEdit(payload.Type))
            {
                return;
            }

            // Refreshes inline tags only for the single anchor found above.
            _avm.UpdateInlineTagsInternal(new List<string> { tagAnchor.Id }, false, true);
        }

        /// <summary>
        /// Compares the contextual tag's adaptor type name as a string against the full names of
        /// the calculation, Excel lookup and Excel address adaptors; any other adaptor type returns
        /// false.
        /// </summary>
        private bool DoesAdaptorRequireShowingDataAdaptorDialog()
        {
            return _avm.ContextualSelectedTagDataObject.AdaptorType == typeof(CalculationDataAdaptor).FullName ||
                   _avm.ContextualSelectedTagDataObject.AdaptorType == typeof(ExcelLookupDataAdaptor).FullName ||
                   _avm.ContextualSelectedTagDataObject.AdaptorType == typeof(ExcelAddressDataAdaptor).FullName;
        }

        #region Implementation of IDocumentEditorStateAware

        /// <summary>
        /// Getter-only and assigned once in the constructor.
        /// </summary>
        public IDocumentEditorState DocumentEditorState { get; }

        #endregion

        #region Implementation of IHandles<in CurrentDocumentChangedEvent>

        /// <summary>
        /// Notifies bindings that Document changed, redraws the editor, refreshes its command UI
        /// and recomputes the rulers; View must already be set.
        /// </summary>
        public void Handle(CurrentDocumentChangedEvent currentDocumentChangedEvent)
        {
            OnPropertyChanged(nameof(Document));
            View.NewEditor.Refresh();
            View.NewEditor.UpdateCommandUI();
            UpdateRulersVisibility();
        }

        private void UpdateRulersVisibility()
        {
            // Rulers show only for Fixed tagging mode; any other mode, or no current document (the
            // null-conditional gives null, which is not Fixed), hides both.
            var visibility = Document?.TaggingMode == TaggingMode.Fixed ? RichEditRulerVisibility.Visible : RichEditRulerVisibility.Hidden;
            HorizontalRulerVisibility = visibility;
            VerticalRulerVisibility = visibility;
        }

        #endregion
    }
}
