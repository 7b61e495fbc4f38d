/*
 * Runs editor-side workflows for the application menu: refreshing links on chosen tables through a
 * modal dialog on the UI thread, recalculating document formulas, moving the caret or selection,
 * swapping spell-check dictionaries, and binding menu items to their commands during start-up.
 * Calculation results come back from the calculation data adaptor as a per-anchor status map,
 * which is folded into one overall status. Only the anchors that calculated are re-tagged and
 * restyled. The hypercube list for the contextually selected tag is rebuilt from the taxonomy view
 * model. With several tags selected, only the hypercubes and domain member references shared by
 * every selected tag are kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Threading;
using DevExpress.XtraRichEdit.API.Native;
using Unity;
using Unity.Extension;
using Common;
using Common.DevExpressExtensions;
using Common.Enums;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using Data.Interfaces;
using GalveRia.DataAdaptorConfiguration;
using GalveRia.DataTagsPanel;
using DocumentSegments.Contracts.Events;
using FixedFormatTables.Contracts;
using Services.Application.Events;
using Services.CalculationAdaptor;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using GalveRia.TaggingInfrastructure;
using SuccincT.Options;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Proofing;
using Telerik.Windows.Documents.UI;

namespace GalveRia
{
	public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo, IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService, IHandles<CurrentDocumentSegmentChangedEvent>, IHandles<SegmentCreatedAndAddedToHierarchyEvent>, IHandles<AnchorsCollectionChangedEvent>, IHandles<TagsCollectionChangedEvent>, IHandles<BackstageStatusChangeRequestedEvent>, IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>, IHandles<CurrentDocumentChangedEvent>, IHandles<ChangeSelectionRequestedEvent>, IHandles<UpdateTagsRequestedEvent>, IHandles<MigrateInitializedTablesRequestedEvent>, IHandles<DocumentTablesInitializedEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>, IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>, IHandles<DocumentLockChangedEvent>, IHandles<ActiveTaxonomyChangedEvent>, IDocumentEditorStateAware
	{
		/// <summary>
		/// Holds RunRefreshLinksForSelectedTablesOnly true for the whole run and clears it at the
		/// end, around a modal dialog that is limited to the given anchor and reference IDs.
		/// </summary>
		private void RunRefreshLinksOnTheSelectedTables(IEnumerable<ITableDataCellItem> selectedTablesCells, List<string> tableReferenceIDs)
		{
			RunRefreshLinksForSelectedTablesOnly = true;
			List<string> anchors = null;
			bool isApplyValueChangesSelected = false;
			bool areErrorsFound = false;
			// Anchor IDs are taken from the passed cells before the dialog opens, so the dialog
			// only works on those anchors.
			List<string> visibleAnchorIds = selectedTablesCells.Select(c => c.Anchor.Id).ToList();
			Logger.Info("Show 'Refresh Links' Dialog");
			// Dispatcher.Invoke blocks until the delegate finishes, so the locals set inside it
			// are filled in before the code after this call reads them. Send priority runs it
			// ahead of other queued UI work.
			base.Dispatcher.Invoke(delegate
			{
				RefreshLinks.RefreshLinksStatusDialog refreshLinksStatusDialog = _container.Resolve<RefreshLinks.RefreshLinksStatusDialog>();
				refreshLinksStatusDialog.Owner = Application.Current.MainWindow;
				refreshLinksStatusDialog.RefreshLinksStatusViewModel.IsOpeningFile = IsOpeningFile;
				refreshLinksStatusDialog.RefreshLinksStatusViewModel.SelectedTablesAnchorIds = visibleAnchorIds;
				refreshLinksStatusDialog.RefreshLinksStatusViewModel.SelectedTablesReferenceIds = tableReferenceIDs;
				refreshLinksStatusDialog.ShowDialog();
				// DialogResult is a nullable bool, so a cancelled or closed dialog (false or null)
				// counts as not applying value changes.
				isApplyValueChangesSelected = refreshLinksStatusDialog.DialogResult == true;
				// A null ModifiedAnchors becomes an empty list, so the completion event always
				// receives a non-null list.
				anchors = new List<string>(((refreshLinksStatusDialog.ModifiedAnchors == null) ? new List<string>() : refreshLinksStatusDialog.ModifiedAnchors.Clone()));
				// Errors count as found if any status item reports at least one error, or if
				// applying values failed.
				areErrorsFound = refreshLinksStatusDialog.RefreshLinksStatusViewModel.ValuesStatusItems.Any((RefreshLinksStatusItem it) => it.ErrorsFound > 0) || refreshLinksStatusDialog.RefreshLinksStatusViewModel.ErrorOccurredDuringApplyValues;
			}, DispatcherPriority.Send);
			// The completion event is raised whatever the dialog result was.
			DomainEvents.Raise(new RefreshLinksCompletedEvent(anchors));
			// While a file is still opening, the anchor notification and the data tags panel
			// refresh are skipped.
			if (!IsOpeningFile)
			{
				RaiseAnchorCollectionChanged();
				DataTagsPanelViewModel dataTagsPanelViewModel = _container.Resolve<DataTagsPanelViewModel>();
				if (dataTagsPanelViewModel != null && dataTagsPanelViewModel.RefreshPanelCommand.CanExecute(false))
				{
					dataTagsPanelViewModel.RefreshPanelCommand.Execute(false);
				}
			}
			// Errors are reported after the event and the panel refresh, using the choice and
			// error state captured from the dialog.
			ReportRefreshLinksErrors(isApplyValueChangesSelected, areErrorsFound);
			RunRefreshLinksForSelectedTablesOnly = false;
		}

		private bool CanExecuteUpdateCalculations(object parameter)
		{
			return true;
		}

		/// <summary>
		/// Passes overrideDisabledState so the calculations actually run, and wraps them in a busy
		/// indicator. The returned overall status is not used here.
		/// </summary>
		private void ExecuteUpdateCalculations(object parameter)
		{
			if (CurrentDocument != null)
			{
				StartUILevelBusyIndicator("Updating calculations...", 100);
				UpdateCalculations(overrideDisabledState: true);
				EndUILevelBusyIndicator();
			}
		}

		private void DoShowAutoTagPane(object parameter)
		{
			// The pane is unhidden first, so the focus request that follows targets a visible
			// AutoTag pane.
			ShouldHideAutoTagPane = false;
			DomainEvents.Raise(new FocusChangeRequestedEvent(SetFocusTo.AutoTag));
		}

		private void DoAddReportLabelsCommand(object parameter)
		{
			// Shows the auto-tag pane before running the report-labels command. Both commands get
			// a null parameter.
			ShowAutoTagPaneCommand.Execute(null);
			AddReportLabelsCommand.Execute(null);
		}

		private bool CanAddReportLabelsCommand(object parameter)
		{
			return AddReportLabelsCommand.CanExecute(null);
		}

		/// <summary>
		/// Calculations run only when a document is open and the caller passes
		/// overrideDisabledState. Otherwise the defaults give an overall status of Calculated.
		/// </summary>
		public CalculationAdaptorStatus UpdateCalculations(bool overrideDisabledState = false)
		{
			// These defaults are what the status fold receives when no calculation runs.
			bool anyAnchorsPassed = true;
			bool anyAnchorsWithFormulaError = false;
			bool anyAnchorsWithValueError = false;
			if (CurrentDocument != null && overrideDisabledState)
			{
				// The adaptor is looked up by the full type name of CalculationDataAdaptor and
				// cast. A differently typed registration would throw InvalidCastException.
				CalculationDataAdaptor calculationDataAdaptor = (CalculationDataAdaptor)_dataService.GetAdaptor(typeof(CalculationDataAdaptor).FullName);
				IDictionary<string, CalculationAdaptorStatus> calculationAdaptorStatusList = calculationDataAdaptor.UpdateCalculationsForDocument(CurrentDocument);
				// Example: statuses {a: Calculated, b: InvalidRule} give passed=true,
				// formula=true, value=false, so the overall status is Calculated. An empty map
				// gives all three false, so the result is Undefined.
				anyAnchorsPassed = calculationAdaptorStatusList.Any((KeyValuePair<string, CalculationAdaptorStatus> calc) => calc.Value == CalculationAdaptorStatus.Calculated);
				anyAnchorsWithFormulaError = calculationAdaptorStatusList.Any((KeyValuePair<string, CalculationAdaptorStatus> calc) => calc.Value == CalculationAdaptorStatus.InvalidRule);
				anyAnchorsWithValueError = calculationAdaptorStatusList.Any((KeyValuePair<string, CalculationAdaptorStatus> calc) => calc.Value == CalculationAdaptorStatus.CalculationNotSuccessful);
				// Only anchors whose status is exactly Calculated are passed on for inline tag
				// updates and visual style refresh.
				List<string> checkedAnchors = calculationAdaptorStatusList.Where((KeyValuePair<string, CalculationAdaptorStatus> calc) => calc.Value == CalculationAdaptorStatus.Calculated).Select((KeyValuePair<string, CalculationAdaptorStatus> calc) => calc.Key).ToList();
				UpdateInlineTagsInternal(checkedAnchors, false, true);
				RefreshTagVisualStylesInternal(checkedAnchors);
				RaiseAnchorCollectionChanged();
			}
			return GetCalculationsOverAllStatus(anyAnchorsPassed, anyAnchorsWithFormulaError, anyAnchorsWithValueError);
		}

		/// <summary>
		/// Checks in priority order: Calculated if any anchor passed, then a formula error, then a
		/// missing value. Only one of these is returned, and Undefined if none apply.
		/// </summary>
		private CalculationAdaptorStatus GetCalculationsOverAllStatus(bool anyAnchorsPassed, bool anyAnchorsWithFormulaError, bool anyAnchorsWithValueError)
		{
			// The else-if chain means a lower-priority flag is ignored once a higher one is set.
			// For example, (false, true, true) yields InvalidRule.
			CalculationAdaptorStatus resultStatus = CalculationAdaptorStatus.Undefined;
			bool resultStatusDefined = false;
			if (anyAnchorsPassed)
			{
				resultStatus = CalculationAdaptorStatus.Calculated;
				resultStatusDefined = true;
			}
			else if (anyAnchorsWithFormulaError)
			{
				if (resultStatusDefined)
				{
					resultStatus |= CalculationAdaptorStatus.InvalidRule;
				}
				else
				{
					resultStatus = CalculationAdaptorStatus.InvalidRule;
					resultStatusDefined = true;
				}
			}
			else if (anyAnchorsWithValueError)
			{
				if (resultStatusDefined)
				{
					resultStatus |= CalculationAdaptorStatus.CalculationNotSuccessful;
				}
				else
				{
					resultStatus = CalculationAdaptorStatus.CalculationNotSuccessful;
					resultStatusDefined = true;
				}
			}
			return resultStatus;
		}

		/// <summary>
		/// Places the caret at the start position. A selection is made only when both the selection
		/// flag and an end position are given.
		/// </summary>
		public void MoveCaret(int? startPosInt, int? endPosInt, bool doesDocumentContainSelection)
		{
			if (!startPosInt.HasValue)
			{
				return;
			}
			NewEditor.Document.CaretPosition = NewEditor.Document.CreatePosition(startPosInt.Value);
			if (doesDocumentContainSelection && endPosInt.HasValue)
			{
				// Example: start 10 and end 25 give a length of 15.
				int length = endPosInt.Value - startPosInt.Value;
				DocumentRange possibleRange = NewEditor.Document.CreateRange(startPosInt.Value, length);
				// When a stored selected-text length exists, it replaces the computed length. The
				// length of the first anchor bookmark in the start paragraph that begins or ends
				// inside the range is added to it. Example: stored length 8 with a 12-character
				// anchor gives 20; with no such anchor it gives 8.
				if (_selectedTextLength.HasValue)
				{
					Bookmark currentAnchor = (from b in NewEditor.Document.Bookmarks.Get(NewEditor.Document.Paragraphs.Get(possibleRange.Start).Range)
						where b.IsAnchorBookmark() && (possibleRange.Contains(b.Range.Start) || possibleRange.Contains(b.Range.End))
						select b).FirstOrDefault();
					length = _selectedTextLength.Value + (currentAnchor?.Range.Length ?? 0);
				}
				NewEditor.Document.Selection = NewEditor.Document.CreateRange(startPosInt.Value, length);
			}
		}

		[SuppressMessage("Microsoft.Reliability", "CA2007:ConsiderCallingConfigureAwait", Justification = "Legacy Code.")]
		public async void UpdateDictionaryLanguage(string newLang, string oldLang)
		{
			try
			{
				((DocumentSpellChecker)Editor.SpellChecker).RemoveDictionary(new CultureInfo(oldLang));
				// The resource is resolved as SpellCheckDictionaries/<language>.tdf among the
				// application's content files.
				StreamResourceInfo dictionaryStream = Application.GetContentStream(new Uri("./SpellCheckDictionaries/" + newLang + ".tdf", UriKind.RelativeOrAbsolute));
				if (dictionaryStream == null)
				{
					return;
				}
				RadDictionary dictionary = await Task.Run(delegate
				{
					// The using block disposes the resource stream once the dictionary has loaded
					// from it.
					using (Stream stream = dictionaryStream.Stream)
					{
						RadDictionary result = new RadDictionary();
						result.Load(stream);
						return result;
					}
				});
				((DocumentSpellChecker)Editor.SpellChecker).AddDictionary(dictionary, new CultureInfo(newLang));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Classifies a path by prefix: a drive letter followed by a colon and backslash, or a
		/// leading double backslash. Both prefixes return Network, and any other string returns
		/// NotSet.
		/// </summary>
		public RecentDocumentsLocationType FindTheLocationType(string location)
		{
			const string sharedLocationRegex = "^[\\\\][\\\\]";
			const string localDriveRegex = "^[a-zA-Z][\\:][\\\\]";
			Match localDriviMatch = Regex.Match(location, localDriveRegex);
			Match sharedLocationMatch = Regex.Match(location, sharedLocationRegex);
			if (localDriviMatch.Success)
			{
				return RecentDocumentsLocationType.Network;
			}
			if (sharedLocationMatch.Success)
			{
				return RecentDocumentsLocationType.Network;
			}
			return RecentDocumentsLocationType.NotSet;
		}

		internal void Initialise()
		{
			Logger.Debug("Entering Initialise()");
			// Licensing is handled before the closing check, so a window that starts closing
			// during licensing skips the rest of the set-up.
			HandleLicensing();
			if (!IsWindowClosing)
			{
				// Units load through an asynchronous delegate invocation with EndLoadUnits as the
				// callback, while the set-up below continues.
				new AsyncVoidMethodCaller(BeginLoadUnits).BeginInvoke(EndLoadUnits, null);
				Countries = new ObservableCollection<Country>(TaxonomyService.GetCountries());
				SupportedLanguages = new ObservableCollection<string>(_dataService.GetSupportedLanguages());
				UpdateAvailableTemplates();
				// Each menu item's BoundCommand is pointed at its command property, linking the
				// item to the command's execute and can-execute logic.
				ShowDataConnectionManagerDialog.BoundCommand = ShowDataConnectionManagerDialogCommand;
				ShowCreateExcelDPMAdaptorsDialog.BoundCommand = ShowCreateExcelDPMAdaptorsDialogCommand;
				FindUnMappedDataObjects.BoundCommand = FindUnMappedDataObjectsCommand;
				DeleteTemplate.BoundCommand = DeleteFileCommand;
				SaveFile.BoundCommand = SaveFileCommand;
				SaveFileAs.BoundCommand = SaveFileAsCommand;
				OpenFile.BoundCommand = OpenFileCommand;
				CloseFile.BoundCommand = CloseFileCommand;
				PrintDocument.BoundCommand = PrintDocumentCommand;
				PrintPreviewDocument.BoundCommand = PrintPreviewDocumentCommand;
				OpenNewDocumentWizard.BoundCommand = OpenNewDocumentWizardCommand;
				PeriodContext.BoundCommand = PeriodContextCommand;
				EntityContext.BoundCommand = EntityContextCommand;
				ShowOrganisations.BoundCommand = ShowOrganisationsDialogCommand;
				ShowReportingTypes.BoundCommand = ShowReportingTypesDialogCommand;
				CurrencyUnits.BoundCommand = CurrencyUnitsCommand;
				OtherUnits.BoundCommand = OtherUnitsCommand;
				RunReviewReport.BoundCommand = RunReviewReportCommand;
				Options.BoundCommand = OptionsCommand;
				SetFocus.BoundCommand = SetFocusCommand;
				AutoTagTableContent.BoundCommand = AutoTagTableContentCommand;
				ConfigureTable.BoundCommand = ConfigureTableCommand;
				ShowFormattedTableDialog.BoundCommand = ShowFormattedTableDialogCommand;
				ApplyTableRowFormatting.BoundCommand = ApplyTableRowFormattingCommand;
				FieldBasedTOC.BoundCommand = FieldBasedTOCCommand;
				ModeIndependentInsertTag.BoundCommand = ModeIndependentInsertTagCommand;
				ExportDPMTablesToExcel.BoundCommand = ExportDPMTablesToExcelCommand;
				UpdateImportTemplate.BoundCommand = UpdateImportTemplateCommand;
				NewEditor.SelectionChanged += Selection_SelectionChanged;
				if (_container != null)
				{
					// The data adaptor view model is resolved only when a container is present.
					_dataAdaptorViewModel = _container.Resolve<DataAdaptorViewModel>();
				}
				ConfigurePanelsByPackage();
			}
			Logger.Debug("Exiting Initialise()");
		}

		public void ConfigurePanelsByPackage()
		{
			// The backing field is set directly, so the property change notification is raised by
			// hand. The data tags pane is hidden unless the license grants full access.
			_dataTagsPaneHidden = !_licenseService.CheckAccess(Data.LicenseType.Full);
			OnPropertyChanged("DataTagsPaneHidden");
			SetFocusCommand.Execute(SetFocusTo.AutoTag);
		}

		public void ForceHeaderEditorUpdate()
		{
			// Rebuilds the editor presenter UI and invalidates every header and footer presenter
			// body. The layout update is skipped while editor layout is suspended.
			Editor.ActiveEditorPresenter.RecreateUI();
			foreach (HeaderFooterPresenterBase item in Editor.ChildrenOfType<HeaderFooterPresenterBase>())
			{
				item.InvalidateBody();
			}
			if (!IsEditorLayoutSuspended)
			{
				Editor.UpdateEditorLayout();
			}
		}

		/// <summary>
		/// For DPM documents, only the full license decides. Otherwise the method needs an anchor
		/// bookmark with this tag anchor ID whose range holds exactly one bookmark, plus a full
		/// license. If no bookmark matches, the Option is empty and the result is false.
		/// </summary>
		internal bool CanAnchorChangeAdaptor(string tagAnchorId)
		{
			if (CurrentDocument.IsDPMDocument)
			{
				return _licenseService.CheckAccess(Data.LicenseType.Full);
			}
			return (from b in CurrentDocument.CurrentSegment.NewContent.Bookmarks.Where((Bookmark b) => b.IsAnchorBookmark())
				where b.GetTagAnchorId() == tagAnchorId
				select b).TryFirst((Bookmark b) => CurrentDocument.CurrentSegment.NewContent.Bookmarks.Get(b.Range).Count == 1 && _licenseService.CheckAccess(Data.LicenseType.Full)).MatchResult(_ => true, false);
		}

		public void ProcessAnchorSettingsChanges(RefreshLinksAutoBreakLinkOption option, IEnumerable<ITagAnchor> anchors)
		{
			// Returns early while the window is closing, or when the current document is not
			// template-based or has no template reference path.
			if (IsInWindowClosingProcess || (CurrentDocument?.IsBasedOnTemplate != true || string.IsNullOrEmpty(CurrentDocument?.TemplateReferencePath)))
			{
				return;
			}
			SuspendBulkChangeEvents();
			ResumeBulkChangeEvents();
		}

		public void HypercubePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			TaxonomyData.HypercubeNode hypercube = sender as TaxonomyData.HypercubeNode;
			// Only changes to the State property are handled.
			if (!(e.PropertyName == "State"))
			{
				return;
			}
			List<TaxonomyData.HypercubeNode> disabledCubes = new List<TaxonomyData.HypercubeNode>();
			// TaggingHelper works out the effect of this cube's change on the contextual cubes.
			// Every returned cube that is not enabled is then disabled in the contextual
			// collection.
			disabledCubes = TaggingHelper.HypercubeChanged(hypercube, ContextualSelectedTagHypercubes).Where((TaxonomyData.HypercubeNode cube) => !cube.IsEnabled).ToList();
			foreach (TaxonomyData.HypercubeNode cube in ContextualSelectedTagHypercubes)
			{
				if (disabledCubes.Contains(cube))
				{
					cube.IsEnabled = false;
				}
			}
		}

		public void UpdateContextualSelectedTagHypercubes(bool useUserSelections)
		{
			// The collection is created once and then cleared and refilled, so the same instance
			// stays in place across updates.
			if (_contextualSelectedTagHypercubes == null)
			{
				_contextualSelectedTagHypercubes = new ObservableCollection<TaxonomyData.HypercubeNode>();
			}
			else if (ContextualSelectedTagHypercubes.Count != 0)
			{
				ContextualSelectedTagHypercubes.Clear();
			}
			if (!MultipleTagsSelected)
			{
				if (_taxonomyViewModel != null && ContextualSelectedTag != null)
				{
					// Without user selections, empty segment and scenario lists are passed, so
					// hypercubes are found without any dimension choices.
					IReadOnlyList<BaseDomainMemberReference> segmentContent = (useUserSelections ? ContextualSelectedTag.SegmentContent : new ObservableCollection<BaseDomainMemberReference>());
					IList<BaseDomainMemberReference> scenarioContent = (useUserSelections ? ContextualSelectedTag.ScenarioContent : new ObservableCollection<BaseDomainMemberReference>());
					// This runs before the taxonomy choice because DPM documents read the taxonomy
					// from _tdevm.
					EnsureTablesDocumentEditorViewModelNotNull();
					ApplicationTaxonomy taxonomyToUse = (CurrentDocument.IsDPMDocument ? _tdevm.Taxonomy : _taxonomyViewModel.CurrentTaxonomy);
					_taxonomyViewModel.GetHypercubesForNodeWithSelection(ContextualSelectedTag, segmentContent, scenarioContent, taxonomyToUse, null).ToList().ForEach(delegate(TaxonomyData.HypercubeNode hc)
					{
						// Each added cube gets HypercubePropertyChanged attached, so its later
						// State changes can disable other contextual cubes.
						hc.PropertyChanged += HypercubePropertyChanged;
						ContextualSelectedTagHypercubes.Add(hc);
					});
				}
			}
			else if (_taxonomyViewModel != null)
			{
				List<XbrlTagData> selectedTags = GetSelectedTagData().ToList();
				// These counters record how many selected tags produce each hypercube or domain
				// member reference. Counts are compared against the number of selected tags.
				Dictionary<TaxonomyData.HypercubeNode, int> hypercubeReferenceCounter = new Dictionary<TaxonomyData.HypercubeNode, int>();
				Dictionary<BaseDomainMemberReference, int> segmentDomainReferenceCounter = new Dictionary<BaseDomainMemberReference, int>();
				Dictionary<BaseDomainMemberReference, int> scenarioDomainReferenceCounter = new Dictionary<BaseDomainMemberReference, int>();
				if (useUserSelections)
				{
					foreach (XbrlTagData tag in selectedTags)
					{
						foreach (BaseDomainMemberReference segRef in tag.SegmentContent)
						{
							if (segmentDomainReferenceCounter.Keys.Contains(segRef))
							{
								segmentDomainReferenceCounter[segRef]++;
							}
							else
							{
								segmentDomainReferenceCounter.Add(segRef, 1);
							}
						}
						foreach (BaseDomainMemberReference scenRef in tag.ScenarioContent)
						{
							if (scenarioDomainReferenceCounter.Keys.Contains(scenRef))
							{
								scenarioDomainReferenceCounter[scenRef]++;
							}
							else
							{
								scenarioDomainReferenceCounter.Add(scenRef, 1);
							}
						}
					}
				}
				ObservableCollection<BaseDomainMemberReference> commonSegmentContent = new ObservableCollection<BaseDomainMemberReference>();
				ObservableCollection<BaseDomainMemberReference> commonScenarioContent = new ObservableCollection<BaseDomainMemberReference>();
				if (useUserSelections)
				{
					// A reference is common when its count equals the number of selected tags.
					// Example: with 3 tags, a member found on all three (count 3) is kept, and one
					// found on two is dropped.
					IEnumerable<BaseDomainMemberReference> segRefCollection = segmentDomainReferenceCounter.Keys.Where((BaseDomainMemberReference segRef) => segmentDomainReferenceCounter[segRef] == selectedTags.Count());
					IEnumerable<BaseDomainMemberReference> scenRefCollection = scenarioDomainReferenceCounter.Keys.Where((BaseDomainMemberReference scenRef) => scenarioDomainReferenceCounter[scenRef] == selectedTags.Count());
					segRefCollection.ToList().ForEach(delegate(BaseDomainMemberReference segRef)
					{
						commonSegmentContent.Add(segRef);
					});
					scenRefCollection.ToList().ForEach(delegate(BaseDomainMemberReference scenRef)
					{
						commonScenarioContent.Add(scenRef);
					});
				}
				EnsureTablesDocumentEditorViewModelNotNull();
				ApplicationTaxonomy taxonomyToUse = (CurrentDocument.IsDPMDocument ? _tdevm.Taxonomy : _taxonomyViewModel.CurrentTaxonomy);
				// Each tag's hypercubes are looked up with only the common segment and scenario
				// content, then counted.
				foreach (XbrlTagData tag in selectedTags)
				{
					_taxonomyViewModel.GetHypercubesForNodeWithSelection(tag, commonSegmentContent, commonScenarioContent, taxonomyToUse, null).ToList().ForEach(delegate(TaxonomyData.HypercubeNode hc)
					{
						if (hypercubeReferenceCounter.Keys.Contains(hc))
						{
							hypercubeReferenceCounter[hc]++;
						}
						else
						{
							hypercubeReferenceCounter.Add(hc, 1);
						}
					});
				}
				// Only hypercubes returned for every selected tag are added. With no tags
				// selected, the counter is empty and nothing is added.
				hypercubeReferenceCounter.Keys.Where((TaxonomyData.HypercubeNode hcRef) => hypercubeReferenceCounter[hcRef] == selectedTags.Count()).ToList().ForEach(delegate(TaxonomyData.HypercubeNode hc)
				{
					hc.PropertyChanged += HypercubePropertyChanged;
					ContextualSelectedTagHypercubes.Add(hc);
				});
			}
			// Change notifications are raised for the hypercube collection and for
			// SecondaryTagsSplitButtonEnabled.
			OnPropertyChanged("ContextualSelectedTagHypercubes");
			OnPropertyChanged("SecondaryTagsSplitButtonEnabled");
		}
	}
}
