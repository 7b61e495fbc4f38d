/*
 * Refreshes what tagged anchors show in the editor, and adds helpers for linking anchor settings,
 * registering taxonomy files and batching editor updates. The UpdateInlineTags overloads pick a
 * set of anchor ids and pass them to the private UpdateInlineTagsInternal. For non-DPM documents
 * that method hands the work to the tags update service on the dispatcher. For DPM documents it
 * rebuilds each anchor's display and XBRL strings itself, optionally adding anchors whose
 * calculations changed in the same tables. SuspendEditorLayout and ResumeEditorLayout share the
 * SuspendLayoutCalled counter and must be called in pairs; tag anchor tracking restarts once the
 * counter returns to zero.
 */
using Common;
using Common.Constants;
using Common.Events;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using MoreLinq;
using Data;
using Data.Enums;
using Data.Events;
using DocumentSegments.Contracts.Events;
using FixedFormatTables.Contracts;
using Services.Application.Events;
using Services.CalculationAdaptor;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using Services.Serialization.Contracts.TaxonomyLoading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.UI;

namespace GalveRia
{
	public partial class ApplicationMenuViewModel : ViewModel, IDataErrorInfo,
		IBulkUpdateManager, IReportingSettingsService, ITaxonomyTaggingModeService,
		IHandles<CurrentDocumentSegmentChangedEvent>,
		IHandles<SegmentCreatedAndAddedToHierarchyEvent>,
		IHandles<AnchorsCollectionChangedEvent>,
		IHandles<TagsCollectionChangedEvent>,
		IHandles<BackstageStatusChangeRequestedEvent>,
		IHandles<ResetAdaptorsAndAuthoritiesRequestedEvent>,
		IHandles<CurrentDocumentChangedEvent>,
		IHandles<ChangeSelectionRequestedEvent>,
		IHandles<UpdateTagsRequestedEvent>,
		IHandles<MigrateInitializedTablesRequestedEvent>,
		IHandles<DocumentTablesInitializedEvent>,
		IHandles<CommandThatRequiresTagsSynchronizationExecutingEvent>,
		IHandles<CommandThatRequiresTagsSynchronizationExecutedEvent>,
		IHandles<DocumentLockChangedEvent>,
		IHandles<ActiveTaxonomyChangedEvent>,
		IDocumentEditorStateAware
    {
		/// <summary>
		/// Gets the selected tags enumerable from the contextual tags
		/// </summary>
		/// <returns>A <see cref="XbrlTagData"/> enumerable.</returns>
		public IReadOnlyCollection<XbrlTagData> GetSelectedTagData()
		{
			// OfType drops contextual items that are not XbrlTagData, and ToList takes a snapshot,
			// so later selection changes do not alter the returned collection.
			return ContextualSelectedTags.OfType<XbrlTagData>().ToList();
		}


        /// <summary>
        /// Resolves the ids to anchors through TagAnchors and hands them to
        /// ProcessAnchorSettingsChanges; nothing happens while the window is closing, without a
        /// current document, or for an empty id collection.
        /// </summary>
        public void LinkOrUnLinkSettingsOfDataObjects(RefreshLinksAutoBreakLinkOption option,
			IReadOnlyCollection<string> anchorIds)
		{
			if (IsInWindowClosingProcess)
				return;
			if (CurrentDocument == null || !anchorIds.Any())
				return;
			var anchors = CurrentDocument.TagAnchors.GetAnchors(anchorIds);
			ProcessAnchorSettingsChanges(option, anchors);
		}

		/// <summary>
		/// Same guards as the id-based overload, but the caller already holds the anchors, so no
		/// lookup is needed.
		/// </summary>
		public void LinkOrUnLinkSettingsOfDataObjects(RefreshLinksAutoBreakLinkOption option,
			IReadOnlyCollection<ITagAnchor> anchors)
		{
			if (IsInWindowClosingProcess)
				return;
			if (CurrentDocument == null || !anchors.Any())
				return;
			
			ProcessAnchorSettingsChanges(option, anchors);
		}

		public void UpdateDataObjectSettings()
		{
			
			
				// Takes the AnchorRef of every DataTagAnnotationRangeStart in the current
				// segment's content, so every tagged range in that segment is restyled.
				var tagsId = CurrentDocument.CurrentSegment.Content.EnumerateChildrenOfType<DataTagAnnotationRangeStart>().Select(startTag => startTag.AnchorRef).ToList();

				// refresh the inline text values
                RefreshTagVisualStylesInternal(tagsId);
        }

        /// <summary>
        /// Select the Ribbon tab named TagTaxonomy parts.
        /// </summary>
        public void SelectXbrlTagsRibbonPage()
        {
            NewEditor.Ribbon.SelectedPageName = "pageXbrlTags";
        }

		public void RegisterTaxFile(string taxFile)
		{
			// Each register result maps to one message, and Failed adds the file path to its text;
			// any value outside these five cases throws ArgumentOutOfRangeException.
			switch (_taxonomyRegisterService.Register(taxFile))
			{
				case TaxonomyRegisterResult.Added:
					_messageService.ShowInformation(Properties.Resources.TaxonomyRegisterAdded);
					break;
				case TaxonomyRegisterResult.Updated:
					_messageService.ShowInformation(Properties.Resources.TaxonomyRegisterUpdated);
					break;
				case TaxonomyRegisterResult.Rejected:
					_messageService.ShowWarning(Properties.Resources.TaxonomyRegisterRejected);
					break;
				case TaxonomyRegisterResult.Exist:
					_messageService.ShowInformation(Properties.Resources.TaxonomyRegisterExist);
					break;
				case TaxonomyRegisterResult.Failed:
					_messageService.ShowError(string.Format(Properties.Resources.TaxonomyRegisterFailed, taxFile));
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		#region IDocumentEditorStateAware

		/// <summary>
		/// Opens the editor update first and then the document update; EndUpdate closes them in
		/// reverse order, so the two calls must be paired.
		/// </summary>
		public void BeginUpdate()
		{
			NewEditor.BeginUpdate();
			NewEditor.Document.BeginUpdate();
		}

		public void EndUpdate()
		{
			NewEditor.Document.EndUpdate();
			NewEditor.EndUpdate();
		}


		#endregion

		#region Internal Concrete Methods

		/// <summary>
		/// With selectedAnchorOnly, the contextual anchor is used if there is one, otherwise the
		/// ids of annotation pairs in the current selection; without it, every anchor id in the
		/// document is refreshed.
		/// </summary>
		internal void UpdateInlineTags(bool selectedAnchorOnly)
		{
			if ( CurrentDocument != null)
			{
				if (selectedAnchorOnly)
				{
					if (ContextualSelectedTagAnchor != null)
					{
						var anchorId = new List<string> { ContextualSelectedTagAnchor.Id };
						UpdateInlineTagsInternal(anchorId, false, true);                     // refresh the inline text values
					}
					else
					{
						var tagsId = CurrentDocument.CurrentSegment.Content.GetSelectedAnnotationPairs<DataTagAnnotationRangeStart>().Select(item => item.TagIdRef).ToList();
						UpdateInlineTagsInternal(tagsId, false, true);                       // refresh the inline text values
					}
				}
				else
				{
					var tagsId = CurrentDocument.TagAnchors.GetAllAnchorIds();
					UpdateInlineTagsInternal(tagsId, false, true);                           // refresh the inline text values
				}
			}
		}


		/// <summary>
		/// Forwards with the same flags as the other overload: not from a tag command, calculations
		/// on.
		/// </summary>
		internal void UpdateInlineTags(IEnumerable<string> containerIds)
		{
			UpdateInlineTagsInternal(containerIds, false, true);
		}
		/// <summary>
		///     Suspend the editor layout
		///     See <seealso cref="ResumeEditorLayout"/>
		/// </summary>
		internal void SuspendEditorLayout()//just suspend the display and not the full UI,
		{

			// In DPM mode nothing is suspended and the counter is untouched; ResumeEditorLayout
			// returns early in DPM mode too, which keeps the pair balanced while the mode stays
			// the same between the two calls.
			if (IsDPMMode)
				return;
			Logger.DebugFormat("SuspendEditorLayout() : Called.");

			if (!IsEditorLayoutSuspended)
			{
				Logger.DebugFormat("SuspendEditorLayout() : Suspend the editor layout.");
                //To avoid InvalidOperation exceptions in WPF framework.
                Dispatcher.Invoke(() =>
					{
						// Send priority makes Invoke run synchronously on the UI thread, so the
						// editor layout and the segment content are both suspended before this
						// method returns.
						Editor?.SuspendUpdateLayout();
						CurrentDocument?.CurrentSegment.Content?.BeginUpdate();
					},
				DispatcherPriority.Send);
			}

			// The counter rises on every call, even when the layout was already suspended, so each
			// nested call needs its own ResumeEditorLayout.
			StopTagAnchorsTrackingIfNecessary();
			SuspendLayoutCalled++;
		}

		/// <summary>
		///     Resume the editor layout
		///     See <seealso cref="SuspendEditorLayout"/>
		/// </summary>
		internal void ResumeEditorLayout(bool refreshHeaders = false)
		{
			if (IsDPMMode)
				return;
			Logger.DebugFormat("ResumeEditorLayout() : Called.");

			// The counter drops before the suspension check; for example, two nested Suspend calls
			// raise it to 2, and only the second Resume brings it to 0 and restarts anchor
			// tracking below.
			SuspendLayoutCalled--;

			if (!IsEditorLayoutSuspended)
			{
				Logger.DebugFormat("ResumeEditorLayout() : Resume the editor layout.");

                //To avoid InvalidOperation exceptions in WPF framework.
                Dispatcher.Invoke(() =>
				{
					if (CurrentDocument != null)
					{
						// Ends the content update opened in SuspendEditorLayout, then validates
						// the data model before the editor layout resumes.
						CurrentDocument.CurrentSegment.Content?.EndUpdate();
						Logger.DebugFormat("XXXXXXResumeEditorLayout() : Current Document Not Null.");
						this.CurrentDocument.EnsureValidDataModel(isDelete: false);
					}

					// Waits for running asynchronous editor operations before layout resumes.
					Editor?.ResumeUpdateLayout(waitRunningAsyncOperations: true);

					if (CurrentDocument != null)
					{
						// Header and footer presenters are invalidated only in header/footer edit
						// mode or when the caller asks, so their bodies redraw with the new
						// values.
						if (Editor?.IsInHeaderFooterEditMode == true || refreshHeaders)
						{
							//This code will update the Headers & Footers.
							foreach (var header in this.Editor.ChildrenOfType<HeaderFooterPresenterBase>())
							{
								header.InvalidateBody();
							}
						}
					}

					Editor?.UpdateEditorLayout();

				}, DispatcherPriority.Send);
			}

			if (SuspendLayoutCalled == 0)
			{
				StartTagAnchorsTrackingIfNecessary();
			}
		}

		/// <summary>
		///     Internal inline tag update implementation.
		/// </summary>
		internal void UpdateInlineTagsInternal(IEnumerable<string> containerIds, bool isFromTagCommand = false, bool runCalculations = true)
		{
				// Uses the current document; the segment id stays null, so the current segment's
				// id is used.
				UpdateInlineTagsInternal(containerIds, CurrentDocument, isFromTagCommand, runCalculations);
		}

		internal void UpdateInlineTagsInternal(IEnumerable<string> containerIds, Guid segmentId)
		{
			UpdateInlineTagsInternal(containerIds, CurrentDocument, false, true, segmentId);
		}

		/// <summary>
		/// For non-DPM documents the tags update service computes display values inside a suspended
		/// layout; for DPM documents each anchor is reformatted here, and the selected table is
		/// refreshed.
		/// </summary>
		private void UpdateInlineTagsInternal(IEnumerable<string> containerIds, IRatDocument document, bool isFromTagCommand = false, bool runCalculations = true, Guid? segmentId = null)
		{
			Logger.DebugFormat("Entering UpdateInlineTagsInternal(IEnumerable<string> containerIds)");
			if (document != null)
			{
				string perfToken = PerformanceHelper.Start("UpdateInlineTagsInternal(IEnumerable<string> containerIds)");

				if (!document.IsDPMDocument)
				{
					SuspendEditorLayout();
					Dispatcher.Invoke(() =>
						{
							_tagsUpdateService.UpdateDisplayValues(document, document.CurrentSegment.NewContent, segmentId ?? document.CurrentSegment.SegmentId, containerIds, isFromTagCommand);
						},
						DispatcherPriority.Send);

					ResumeEditorLayout();
				}
				else
				{
					// Works on a copy of the ids; Except stops recalculated anchors that are
					// already listed from being added twice. For example, ids [A] in a table
					// holding A, B and C, with B and C marked Calculated, become [A, B, C].
					var updatedContainerIds = containerIds.ToList();
					if (runCalculations)
						updatedContainerIds.AddRange(GetAnchorIdsWithUpdatedCalculation(
							document,
							updatedContainerIds).Except(updatedContainerIds));

					// Makes sure the tables view model exists before _tdevm is read below.
					EnsureTablesDocumentEditorViewModelNotNull();

					SuspendEditorLayout();

					// Per-call cache keyed by TaxonomyId, so each taxonomy is fetched once even
					// when many anchors share it.
					var cachedTapTaxonomies = new Dictionary<string, ApplicationTaxonomy>();
					for (int i = 0; i < updatedContainerIds.Count; i++)
					{
						var anchorId = updatedContainerIds[i];
						var anchor = document.TagAnchors.TryFind(anchorId);

						// allow deleted anchors to pass e.g. for merge
						if (anchor != null)
						{
							// Notifications stay off while both formatted values are written; they
							// are re-enabled after the try, so an exception in formatting does not
							// leave them off.
							anchor.Data.DisableNotifications();
							try
							{
								// Only the anchor's first tag decides the data type and taxonomy
								// used for formatting.
								var tag = document.XbrlTags.TryFind(anchor.Tags.FirstOrDefault());
								if (tag != null)
								{
									var displayValue = string.Empty;
									if (!cachedTapTaxonomies.TryGetValue(tag.TaxonomyId, out var tapTaxonomy))
										cachedTapTaxonomies.Add(tag.TaxonomyId, tapTaxonomy = _taxonomyService.GetTaxonomy(tag.TaxonomyId));

									// Dates use the taxonomy formatter in display form, Text uses
									// either percent display or absolute scale, and every other
									// type uses the default displayable value.
									switch (tag.DataType)
									{
										case DataType.Date:
											displayValue = _validationService.GetFormattedValue(anchor.Data, tapTaxonomy, false, tag.ElementName, document.IsDPMDocument);
											break;
										case DataType.Text:
											if (XbrliItemTypeNames.IsPercentBased(anchor.Data.Type) && anchor.Data.DestinationScale.Value == Scale.Hundredths.Value)
											{
												// Display percentage values with the "%" notation
												displayValue = _validationService.GetDisplayableValue(CurrentDocument, anchor, CurrentDocument.FormatCulture, false, true);
											}
											else
											{
												displayValue = _validationService.GetDisplayableValue(CurrentDocument, anchor, CurrentDocument.FormatCulture, false, false, Scale.Absolute);
											}
											break;
										default:
											displayValue = _validationService.GetDisplayableValue(CurrentDocument, anchor, CurrentDocument.FormatCulture);
											break;
									}

									// Display percentage values with the "%" notation
									if (XbrliItemTypeNames.IsPercentBased(anchor.Data.Type) && anchor.Data.DestinationScale.Value == Scale.Hundredths.Value)
									{
										// For example, a display value of 12.5 becomes 12.5%; an
										// empty value stays empty rather than becoming a bare %.
										if (!string.IsNullOrEmpty(displayValue))
											displayValue = string.Format("{0}%", displayValue);
									}

									// Assigns only on change, so unchanged anchors raise no
									// updates.
									if (anchor.Data.FormattedDisplayValue != displayValue)
										anchor.Data.FormattedDisplayValue = displayValue;

									// The XBRL form comes from the same formatter with its flag
									// set to true and is likewise stored only when it differs.
									var xbrlValue = _validationService.GetFormattedValue(anchor.Data, tapTaxonomy, true, tag.ElementName, document.IsDPMDocument);
									if (anchor.Data.FormattedXbrlValue != xbrlValue)
										anchor.Data.FormattedXbrlValue = xbrlValue;
								}
							}
							catch (Exception)
							{
								// catch all just to prevent hanging when dealing with anchors
								// that are orphaned. e.g. when in the middle of a data merge.
							}

							anchor.Data.EnableNotifications();
						}
					}

					// On the current selected table, refresh the Anchors that were updated
					if (_tdevm.SelectedTable != null && document == this.CurrentDocument)
					{
						_tdevm.SelectedTable.RefreshCellValues(GetSelectedTableAnchorIds(updatedContainerIds));
					}

					ResumeEditorLayout();
				}

				// The logged count is the caller's original id collection, not the list widened by
				// calculations.
				PerformanceHelper.Stop(perfToken, $": Updated {containerIds.Count()} tags");


			}
			Logger.DebugFormat("Exiting UpdateInlineTagsInternal(IEnumerable<string> containerIds)");
		}

		private IEnumerable<string> GetAnchorIdsWithUpdatedCalculation(IRatDocument document, 
			IReadOnlyCollection<string> updatableAnchorIds)
		{
			// Calculations run over every anchor in each table that holds an updated anchor,
			// because a changed cell can alter totals anywhere in that table. Only anchors whose
			// status is Calculated are returned.
			var anchorIdsOfAffectedTables = GetAllAnchorIdsFromTablesContainingUpdatableAnchors(document, updatableAnchorIds);
			// The adaptor reports a status per anchor id; ids with any status other than
			// Calculated are dropped.
			return GetCalculationDataAdaptor().UpdateCalculations(document, anchorIdsOfAffectedTables)
				.Where(c => c.Value == CalculationAdaptorStatus.Calculated)
				.Select(c => c.Key);
		}

		private static IReadOnlyCollection<string> GetAllAnchorIdsFromTablesContainingUpdatableAnchors(
			IRatDocument document, IReadOnlyCollection<string> updatableAnchorIds)
		{
			// The HashSet removes duplicate table ids, so a table holding several updated anchors
			// is expanded only once; anchors not found in any table cell add no table.
			return GetTableIds(document, updatableAnchorIds)
				.SelectMany(tableId => GetTableAnchorIds(document, tableId))
				.ToReadOnly();

			HashSet<string> GetTableIds(IRatDocument document, IReadOnlyCollection<string> anchorIds) => 
				new HashSet<string>(document.TableCells.GetCellsByAnchorRefs(anchorIds).Select(c => c.TableReferenceId));
		}

		private static IReadOnlyCollection<string> GetTableAnchorIds(IRatDocument document, string tableId) => 
			document.TagAnchors.GetAnchorsByTableId(tableId).Select(a => a.Id).ToReadOnly();

		private CalculationDataAdaptor GetCalculationDataAdaptor()
		{
			// The adaptor is looked up by its full type name and cast; a registered adaptor of
			// another type makes the cast throw.
			return (CalculationDataAdaptor)_dataService.GetAdaptor(typeof(CalculationDataAdaptor).FullName);
		}

		public void SelectDefaultEntity()
		{
			// One entity is chosen directly; with several, the first marked IsDefault wins, else
			// the first. An empty list leaves CurrentEntity unchanged.
			if (Entities.Count > 0)
				CurrentEntity = Entities.Count == 1 ? Entities[0] : Entities.Where(entity => entity.IsDefault).FirstOrDefault() ?? Entities[0];
		}

		#endregion
	}
}
