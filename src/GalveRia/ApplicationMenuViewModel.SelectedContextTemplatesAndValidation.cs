using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.SymbolStore;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using log4net;

using Unity;

using Prism.Regions;

using Common;
using Common.Helpers;
using Common.Extensions;
using Common.Logging;
using Common.Properties;
using GalveRia.Commands;
using GalveRia.Commands.Contracts;
using Data;
using Data.DocumentSegments;
using Data.Enums;
using Data.Events;
using Data.Interfaces;
using Data.Services;
using DataAdaptors.Common.Exceptions;
using DocumentManagement.Contracts;
using FixedFormatTables.Contracts;
using FlexCel.Core;
using Services;
using Services.Application;
using Services.Application.Events;
using Services.Contracts;
using Services.Contracts.Events;
using Services.Contracts.Validation;
using Services.Presentation.Contracts;
using Services.Presentation.Contracts.Events;
using Services.Serialization.Contracts;
using Tagging.Contracts;
using TaxonomyData.Enums;
using GalveRia.UIControls.Controls;
using Validation.Contracts;

using Telerik.Windows.Documents.Base;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.RichTextBoxCommands;
using Telerik.Windows.Documents.Selection;

using TaxonomyData;
using TaxonomyData.Enums;

using ValidationResult = Services.Contracts.Validation.ValidationResult;

namespace GalveRia
{
	/// <summary>
	/// Represents the Main Application ViewModel.
	/// </summary>
	/// <seealso cref="GalveRia.Services.Presentation.Contracts.IDocumentEditorStateAware" />
	/// <seealso cref="GalveRia.Services.Contracts.ITaxonomyTaggingModeService" />
	/// <seealso cref="GalveRia.Services.Contracts.Events.TagsCollectionChangedEvent" />
	/// <seealso cref="GalveRia.Common.Events.IHandles{CommandThatRequiresTagsSynchronizationExecutingEvent}" />
	/// <seealso cref="GalveRia.Common.Events.IHandles{CommandThatRequiresTagsSynchronizationExecutedEvent}" />
	/// <seealso cref="GalveRia.Common.Events.IHandles{UpdateTagsRequestedEvent}" />
	public partial class ApplicationMenuViewModel
	{
		private void UpdateSelectedEntity()
		{
			List<XbrlEntity> entitiesInUse = GetSelectedTagData()
				.ToList() //get data from RadDocument
				.Select(tag => tag.EntityReference)
				.Distinct()
				.ToList();


			if (ContextualSelectedTags.Count == 0)
			{
				ContextualSelectedTagEntity = null;
			}

			// An entity is shown only when all selected tags share exactly one; any mix shows
			// none.
			if (entitiesInUse.Count == 1)
			{
				ContextualSelectedTagEntity = entitiesInUse.ToList()[0];
			}
			else
			{
				ContextualSelectedTagEntity = null;
			}
		}

		private void UpdateContextualSelectedTagUseReverseSignageConvention()
		{
			// Starts at true and ANDs in each tag, so the checkbox shows true only when every
			// selected tag uses the reversed convention; with no selected tags it stays true.
			_contextualSelectTagUseReverseSignageConvention = true;
			foreach (var tag in GetSelectedTagData().ToList())
			{
				_contextualSelectTagUseReverseSignageConvention &= tag.UseReversedSignageConvention;
			}
			OnPropertyChanged(nameof(ContextualSelectTagUseReverseSignageConvention));
		}

		private void UpdateContextualSelectedTagCanUseReverseSignageConvention()
		{
			var selectedTags = GetSelectedTagData().ToList();
			// Reverse signage is offered only for non-DPM documents with at least one selected
			// tag, and only when every selected tag supports it.
			ContextualSelectedTagCanUseReverseSignageConvention = CurrentDocument != null && !CurrentDocument.IsDPMDocument && selectedTags.Count > 0 && selectedTags.All(tag => tag.CanUseReversedSignageConvention);
		}

		private void UpdateSelectedPeriod()
		{
			var periods = GetSelectedTagData()
				.ToList()  //get data from RadDocument
				.Select(tag => tag.PeriodReference)
				.Distinct()
				.ToList();

			var periodTypes = periods.Select(period => period.Type)
			                         .Distinct()
			                         .ToList();

			var useThisPeriod = ContextualSelectedTagPeriod;

			// One shared period is shown directly. With mixed periods no period is shown, but if
			// they all share one type, that type still limits the valid choices.
			if (periods.Count() == 1)
			{
				// valid period for both instants and duration
				useThisPeriod = periods.ToList()[0];
				_contextualSelectedTagValidPeriodType = useThisPeriod.Type;
			}
			else
			{
				useThisPeriod = null;

				if (periodTypes.Count() == 1)
				{
					// valid period for both instants + durations
					_contextualSelectedTagValidPeriodType = periodTypes.ToList()[0];
				}
				else
				{
					// Mixed period types leave no valid type, unless a single contextual tag is
					// selected, whose own period and type are then used.
					_contextualSelectedTagValidPeriodType = PeriodType.NotApplicable;

					if (ContextualSelectedTag != null && ContextualSelectedTags.Count() == 1)
					{
						useThisPeriod = ContextualSelectedTag.PeriodReference;
						_contextualSelectedTagValidPeriodType = useThisPeriod.Type;
					}
				}
			}

			// The valid-period list and its enabled state are refreshed before the selected period
			// is set, so the new selection is checked against the updated list.
			OnPropertyChanged(nameof(ContextualSelectedTagValidPeriods));
			OnPropertyChanged(nameof(ContextualPeriodsEnabled));

			ContextualSelectedTagPeriod = useThisPeriod;
		}

		private void UpdateContextualSelectedTagHypercubes()
		{
			UpdateContextualSelectedTagHypercubes(true);
		}

		private void UpdateContextualSelectedTagItems()
		{
			var allEnums = Enumerable.Empty<EnumMember>();

			if (ContextualSelectedTag != null	&& !string.IsNullOrEmpty(ContextualSelectedTag.XbrlTypeName))
			{
				//The orginal flx table editor was really easy to work with. As with the negative signage provider, special table
				//handling should be delegated to the DPM namespace - moving on - as even in the old model, there is only one item above in the tables
				allEnums = _validationService.GetEnumerationMembers(ContextualSelectedTag.XbrlTypeName, ContextualSelectedTag.TaxonomyId, string.Empty, CurrentDocument.IsDPMDocument);
			}
			else
			{
				EnsureTablesDocumentEditorViewModelNotNull(); 

				// In DPM documents enumeration members come from the data object's type and the
				// selected table's taxonomy, keyed by the first tag on the selected anchor.
				if ((CurrentDocument?.IsDPMDocument ?? false) && ContextualSelectedTagDataObject != null)
				{
					var anchorTagName = CurrentDocument.XbrlTags.Find(ContextualSelectedTagAnchor.Tags.First()).ElementName;

					allEnums = _validationService.GetEnumerationMembers(
						ContextualSelectedTagDataObject.Type, 
						_tdevm.SelectedTable.Reference.TaxonomyId, 
						anchorTagName, 
						CurrentDocument.IsDPMDocument);
				}
			}

			// The list is cleared and refilled in place so anything bound to it keeps the same
			// collection instance.
			_contextualSelectedTagItems.Clear();
			_contextualSelectedTagItems.AddRange(allEnums);
		}

		/// <summary>
		/// Applies the selected period to all selected tags.
		/// </summary>
		private void ApplySelectedPeriodToTags()
		{
			// A null period means the selection has no single shared period, so nothing is
			// applied.
			if (_contextualSelectedTagPeriod == null)
			{
				return;
			}

			var selectedTags = GetSelectedTagData().ToList();
			var anchorsToUpdateAdaptorsFor = new List<string>();

			//Update in-memory model, not the RadFlowDocument representation!
			foreach (XbrlTagData tag in selectedTags)
			{
				// Only tags whose period actually differs are changed, so the dirty flag and the
				// adaptor updates follow real changes.
				if (!tag.PeriodReference.Equals(_contextualSelectedTagPeriod))
				{
					CurrentDocument.IsDirty = true;
					tag.PeriodReference = _contextualSelectedTagPeriod;
					tag.PeriodRef = _contextualSelectedTagPeriod.Id;
					anchorsToUpdateAdaptorsFor.Add(tag.AnchorRef);
					CurrentDocument.XbrlTags.Update(tag); //Adds to UpdatedItems collection which will be persisted on SaveChanges
				}
			}

			// SaveChanges runs once after the loop, so every tag queued with Update is persisted
			// in a single pass before the adaptors are told about the new period.
			CurrentDocument.XbrlTags.SaveChanges(); //persist changes to data tag
			
			// this method is split into two parts
            // all the data tags period references are updated, here the anchor tags period are updated to the data tag period
            anchorsToUpdateAdaptorsFor = anchorsToUpdateAdaptorsFor.Distinct().ToList();
            
			// still need to tell Adaptors about the changes
			foreach (var anchorId in anchorsToUpdateAdaptorsFor)
			{
				// Each anchor is updated once, with the flag set to false so the adaptor does not
				// save again; the data tags were already persisted above.
				UpdateTagsPeriod(anchorId, _contextualSelectedTagPeriod.Id, false); //Save to DB only once
			}

			RefreshTagVisualStylesInternal(anchorsToUpdateAdaptorsFor);
			NewEditor.Refresh();
		}

		// this is invoked on ApplyUseReverseSignageConvention call, this provides visual feedback for the user.
		private void ApplySelectedReverseSignageToTags()
		{
			var selectedTags = GetSelectedTagData().ToList();
			// A HashSet keeps each anchor once even when several selected tags share it.
			var anchorsToUpdateAdaptorsFor = new HashSet<string>();

			//Update in-memory model, not the RadFlowDocument representation!
			foreach (XbrlTagData tag in selectedTags)
			{
				// The reverse-sign flag is changed in memory only; unlike period, entity and unit,
				// no SaveChanges or adaptor update happens here, and the views are just restyled.
				if (tag.UseReversedSignageConvention != _contextualSelectTagUseReverseSignageConvention)
				{
					tag.UseReversedSignageConvention = _contextualSelectTagUseReverseSignageConvention;
					anchorsToUpdateAdaptorsFor.Add(tag.AnchorRef);
				}
			}

			// update views only, changing the adaptor > anchor value here causes a ripple effect, there is no value for
			// doing this; we need to invoke the negative signage service to adjust the values of the data tags
			if (anchorsToUpdateAdaptorsFor.Any())
			{
				CurrentDocument.IsDirty = true;
			}

			RefreshTagVisualStylesInternal(anchorsToUpdateAdaptorsFor);
			NewEditor.Refresh();
		}

		private void ApplySelectedEntityToTags()
		{
			if (_contextualSelectedTagEntity == null)
			{
				return;
			}

			var selectedTags = GetSelectedTagData();
			var anchorsToUpdateAdaptorsFor = new List<string>();

			//Update in-memory model, not the RadFlowDocument representation!
			foreach (XbrlTagData tag in selectedTags)
			{
				if (!tag.EntityReference.Equals(_contextualSelectedTagEntity))
				{
					CurrentDocument.IsDirty = true;
					tag.EntityRef = _contextualSelectedTagEntity.Id;
					tag.EntityReference = _contextualSelectedTagEntity;
					anchorsToUpdateAdaptorsFor.Add(tag.AnchorRef);
					CurrentDocument.XbrlTags.Update(tag);//Adds to UpdatedItems collection which will be persisted on SaveChanges
				}
			}

			CurrentDocument.XbrlTags.SaveChanges();	//persist changes to data tag
			// Several tags can share an anchor, so duplicates are removed to update each adaptor
			// only once.
			anchorsToUpdateAdaptorsFor = anchorsToUpdateAdaptorsFor.Distinct().ToList();
			//Update adaptors
			foreach (var anchorId in anchorsToUpdateAdaptorsFor)
			{
				UpdateTagsEntity(anchorId, _contextualSelectedTagEntity.Id);
			}
		}

		private void ApplySelectedUnitToTags()
		{
			if (_contextualSelectedTagUnit == null)
			{
				return;
			}

			var selectedTags = GetSelectedTagData();
			var anchorsToUpdateAdaptorsFor = new List<string>();

			//Update in-memory model, not the RadFlowDocument representation!
			foreach (XbrlTagData tag in selectedTags)
			{
				// Units apply only to monetary tags; other data types in the selection are
				// skipped.
				if (tag.DataType == DataType.Numeric && !tag.UnitReference.Equals(_contextualSelectedTagUnit))
				{
					CurrentDocument.IsDirty = true;
					tag.UnitRef = _contextualSelectedTagUnit.Id;
					tag.UnitReference = _contextualSelectedTagUnit;
					anchorsToUpdateAdaptorsFor.Add(tag.AnchorRef);
					CurrentDocument.XbrlTags.Update(tag); //Adds to UpdatedItems collection which will be persisted on SaveChanges
				}
			}

			CurrentDocument.XbrlTags.SaveChanges(); //persist changes to data tag
			anchorsToUpdateAdaptorsFor = anchorsToUpdateAdaptorsFor.Distinct().ToList();
			//Update adaptors
			foreach (var anchorId in anchorsToUpdateAdaptorsFor)
			{
				// The unit service is called once per distinct anchor after the tag changes are
				// saved.
				_tagUnitUpdateService.TrySetUnitForTag(anchorId, _contextualSelectedTagUnit.Id);
			}
		}

		private void EnableDisableButtons()
		{
			//Home Tab
			OnPropertyChanged(nameof(ClipboardGpEnabled));
			OnPropertyChanged(nameof(FontGpEnabled));
			OnPropertyChanged(nameof(ParagraphGpEnabled));
			OnPropertyChanged(nameof(SelectTaxonomyBtnEnabled));
			OnPropertyChanged(nameof(InsertTagsBtnOnHomeEnabled));
			OnPropertyChanged(nameof(DeleteTagsBtnOnHomeEnabled));
			OnPropertyChanged(nameof(TaggingPeriodGpEnabled));

			//Insert Tab
			OnPropertyChanged(nameof(StylesGpEnabled));
			OnPropertyChanged(nameof(PagesGpEnabled));
			OnPropertyChanged(nameof(TablesGpEnabled));
			OnPropertyChanged(nameof(IllustrationsGpEnabled));
			OnPropertyChanged(nameof(TableOfContentsGpEnabled));
			OnPropertyChanged(nameof(NoteNumberingGpEnabled));
			OnPropertyChanged(nameof(LinksGpEnabled));
			OnPropertyChanged(nameof(SymbolsGpEnabled));
			OnPropertyChanged(nameof(HeaderFooterGpEnabled));
			OnPropertyChanged(nameof(TextGpEnabled));

			//Layout Tab
			OnPropertyChanged(nameof(PageSetUpGpEnabled));
			OnPropertyChanged(nameof(PageBackgroundGpEnabled));

			//References Tab
			OnPropertyChanged(nameof(FootnotesGpEnabled));
			OnPropertyChanged(nameof(CitationsAndBibliographyGpEnabled));

			//Table Tools Tab
			OnPropertyChanged(nameof(TableGpEnabled));

			//Reporting Tab
			OnPropertyChanged(nameof(ReportGpEnabled));

			//Review Tab
			OnPropertyChanged(nameof(DocumentViewsGpEnabled));
			OnPropertyChanged(nameof(FieldsGpEnabled));
			OnPropertyChanged(nameof(ProofingGpEnabled));
			OnPropertyChanged(nameof(CommentsGpEnabled));
			OnPropertyChanged(nameof(TrackChangesGpEnabled));
			OnPropertyChanged(nameof(ValidateGpEnabled));
			OnPropertyChanged(nameof(TaxonomyTaggingModeGpEnabled));
		}

		private void UpdateContextualSelectedTagDataObjectAdaptorTypeCanChange()
		{
			// The adaptor type can change only when a data object is selected and its anchor
			// allows the change.
			ContextualSelectedTagDataObjectAdaptorTypeCanChange = ContextualSelectedTagDataObject != null && CanAnchorChangeAdaptor(ContextualSelectedTagAnchor.Id);
		}

		private void UpdateContextualSelectedTag()
		{
			// work out which tag to display when there are many tags

			ContextualSelectedTag = null;

			// A single selection shows the first XbrlTagData; several selected tags show a virtual
			// tag built from the dimension references they share.
			if (!MultipleTagsSelected)
			{
				var singleTag = ContextualSelectedTags.Where(tag => tag is XbrlTagData).Select(tag => (XbrlTagData)tag).FirstOrDefault();
				if (singleTag != null)
				{
					ContextualSelectedTag = singleTag;	//display tag information for the single tag
				}
			}
			else
			{
				ContextualSelectedTag = GetConsolidatedDimensionReferencesVirtualTag();		//display dimension references that are being used be more than one tag, and remove those not being used
			}
		}

		private void UpdateContextualSelectedTagDebitCreditIndicator()
		{
			var balance = BalanceType.NotApplicable;

			if (CurrentDocument != null)
			{
				var selectedTags = GetSelectedTagData().ToList();

				// A debit or credit balance is shown only when every selected tag is monetary and
				// all come from one taxonomy; All is true for an empty selection, which then gives
				// no balances and stays NotApplicable.
				if (selectedTags.All(tag => tag.DataType == DataType.Numeric)) //we can't have a debit or credit(balance) flag if there are more then one fact in the selection, all need to have the same balance
				{
					if (selectedTags.Select(tag => tag.TaxonomyId).Distinct().Count() == 1) //need to make sure that we do not have a mixture of monetary tags from different taxonomies, we cannot get the balance for tags if they belong to more than one taxonomy
					{
						var balances = new List<BalanceType>();
						selectedTags.ForEach(tag => //each tag will have a balance associated with it as they are all monetary tags, need to gather and match
						{
							var result = _taxonomyService.GetBalanceForTag(CurrentDocument, tag);
							balances.Add(result);
						});
						// A balance is shown only when every tag returns the same one; for example
						// Debit, Debit gives Debit, while Debit, Credit gives NotApplicable.
						var match = balances.ToList().Distinct().ToList();	//if all tags have the same balance flag, we can now display it, otherwise we show none
						if (match.Count == 1)
						{
							balance = match[0];
						}
					}
				}
			}

			ContextualSelectedTagDebitCreditIndicator = balance;
			OnPropertyChanged(nameof(ContextualSelectedTagDebitCreditIndicator));
		}

		private void RemoveSuppressionMarkersIfAnyInClipboard()
		{
			Telerik.Windows.Documents.Model.DocumentFragment fragmentInCLipboard = ClipboardEx.GetDocument();

			// Guard to ensure content copied into the clipboard does not carry suppression annotation marker with it.
			if (fragmentInCLipboard != null)
			{
				// The markers are copied to a list first, so removing them does not change the
				// sequence being enumerated.
				List<ContentSuppressionAnnotationMarker> suppressionAnnotationsInClipboard =
					fragmentInCLipboard.EnumerateChildrenOfType<ContentSuppressionAnnotationMarker>().ToList();

				foreach (ContentSuppressionAnnotationMarker marker in suppressionAnnotationsInClipboard)
				{
					// Only markers inside a paragraph are removed, since removal goes through the
					// paragraph's inline collection.
					if (marker.Parent is Paragraph paragraph)
					{
						paragraph.Inlines.Remove(marker);
					}
				}
			}
		}

		private void RemoveDataTagAnnotationRangesFromClipboard()
		{
			// Guard to ensure content copied into the clipboard does not carry tag annotation range with it.
			// Null could mean, we're recieving data from a non-RA client (Eg: MS Office, Web)
			if (ClipboardEx.GetDocument() == null)
			{
				return;
			}

			DataTagAnnotationRangeRemovalService.RemoveFromDocumentFragment(ClipboardEx.GetDocument());
		}

		private void HandleLicensing()
		{
			// License checks are skipped while the window closes.
			if (IsWindowClosing)
			{
				return;
			}

			_licenseService.VerifyLicense();
			OnPropertyChanged(nameof(LicenseDetails));
		}

		private void Editor_CommandError(object sender, CommandErrorEventArgs e)
		{
			Logger.ErrorFormat("RichTextBox threw an Exception while performing an operation!\n{0}", e.Exception);
		}

		private void HandleCommandExecutedEvent(IRatDocument document, DevExpress.XtraRichEdit.API.Native.Document documentContent, Guid segmentId)
		{
			// this event can occur before the document is created
			if (CurrentDocument is null || !CurrentDocument.IsLoadedToEditor)
			{
				return;
			}

			// The UI is refreshed only when synchronization changed anchors and the segment is
			// loaded in the editor; otherwise there is nothing new to show.
			if (!_segmentTagsSynchronizationService.SynchronizeTagsAnchors(document, documentContent, segmentId).WasSynchronizationRequired)
			{
				return;
			}

			if (!document.IsDocumentLoadedInUi(documentContent, segmentId))
			{
				return;
			}

			// Anchors are announced first, then the editor redraws, then selection handlers re-run
			// against the updated anchors.
			RaiseAnchorCollectionChanged();
			NewEditor.Refresh();
			ForceSelectionChanged();
		}

		/*
		 * Take listing of _toc bookmarks in document
		 * for each bookmark found, remove.
		 */
		private void DeleteAllTOCBookmarks(RadDocumentEditor documentEditor)
		{
			if (documentEditor.Document == null)
			{
				return;
			}

			// Make a copy of the list returned above to remove bookmarks as we delete.
			// Removing a bookmark as we are enumrating causes errors
			documentEditor.Document.GetAllBookmarks().ToList().Where(bookmark => bookmark.Name.StartsWith("_Toc")).ToList()
				.ForEach(bookmark => documentEditor.DeleteBookmark(bookmark.Name));
		}

		private void UpdateAvailableTemplates()
		{
			// The list is cleared first, so an unlicensed user ends up with no templates instead
			// of stale ones.
			_availableTemplates.Clear();

			//Check whether we are licensed to create a new document (which entails the user having a valid license and an assocatiated taxonomy for this license)
			if (!_licenseService.CheckAccess(LicenseType.Full))
			{
				return;
			}

			AddFreeFormatTemplateIfAvailable();
			AddFixedFormatTemplateIfAvailable();
			AddFromTemplateFreeFormatTemplatesIfAvailable();
		}

		private void AddFreeFormatTemplateIfAvailable()
		{
			// A null result means no licensed taxonomy, and the blank document entry is left out.
			if (TaxonomyLicensing.InitializeLicensedTaxonomies(false) == null)
			{
				return;
			}

			_availableTemplates.Add(new
				NewDocumentWizardParameter(string.Empty, Properties.Resources.ApplicationMenuViewModelBeginLoadTemplatesBlankDocument,
					"/GalveRia.Professional;component/Images/Backstage Images/Document2.png",
					NewDocumentWizardDocumentType.Blank,
					true
				)
			);
		}

		/// <summary>
		/// The blank fixed-format (DPM) report, which the wizard builds on a licensed DPM taxonomy:
		/// offered only while one is licensed.
		/// </summary>
		private void AddFixedFormatTemplateIfAvailable()
		{
			if (TaxonomyLicensing.InitializeLicensedTaxonomies(true)?.Children.Count > 0 != true)
			{
				return;
			}

			_availableTemplates.Add(new
				NewDocumentWizardParameter(string.Empty, Properties.Resources.ApplicationMenuViewModelBeginLoadTemplatesBlankFixedFormatDocument,
					"/GalveRia.Professional;component/Images/Backstage Images/Document2.png",
					NewDocumentWizardDocumentType.BlankDPM,
					true
				)
			);
		}

		private void AddFromTemplateFreeFormatTemplatesIfAvailable()
		{
			//We must check that we are not using Basic version. This is handled by the CheckAccess method, since NewFromTemplate is a Professional option
			if (!_licenseService.CheckAccess(LicenseType.Full))
			{			
				return;
			}

			//Ensure that the logged-in user has a license which maps against a valid taxonomy, per the NewDocumentWizard
			if (TaxonomyLicensing.InitializeLicensedTaxonomies(false) == null)
			{
				return;
			}

			var defaultFolder = Settings.Default.DefaultTemplateFolder;

			// A missing template folder simply yields no template entries.
			if (!Directory.Exists(defaultFolder))
			{
				return;
			}

			// Read errors are logged and the loop stops, so templates already found stay in the
			// list.
			try
			{
				foreach (var filePath in Directory.GetFiles(defaultFolder))
				{
					// Only files that FileHelper recognises as templates are listed; each entry
					// uses the file name without extension.
					if (FileHelper.IsTemplate(filePath))
					{
						var param =
							new NewDocumentWizardParameter(defaultFolder, Path.GetFileNameWithoutExtension(filePath),
								"/GalveRia.Professional;component/Images/Backstage Images/templateicon.png",
								NewDocumentWizardDocumentType.Template,
								true
								);
						_availableTemplates.Add(param);
					}
				}
			}
			catch (Exception ex)
			{
				//We do NOT need to handle exceptions here, since a template with a bad path, can simply be ignored, and not added to the list of available templates.
				Logger.Error($"An error occurred when reading templates: {ex}");
			}
		}

		/// <remarks>Private setter of <see cref="ContextualSelectedTagDataObjectInvariantCultureValue"/> also handles tag storage!</remarks>
		private void UpdateContextualSelectedTagDataObjectValue(string value, string culture)
		{
			// Values are edited only while the value editor pane is active and a data object is
			// selected; otherwise the call does nothing.
			if (ContextualSelectedTagDataObject == null || ActivePane != PaneType.ValueEditor)
			{
				return;
			}

			// if the value is not correct, the user will be asked to change it before updating.
			var validationResult = ValidateInputValue(value, culture);
			// Rejected input throws rather than returning, so the caller sees the validation
			// message and the stored value stays untouched.
			if (!validationResult.IsValid)
			{
				throw new ArgumentException(validationResult.ValidationMessage);
			}

			// Store stored invariant culture value to restore in case client validation succeeds but server says no.
			var storedValue = ContextualSelectedTagDataObject.Value;

			// The value is converted to invariant culture before the comparison so the same figure
			// typed in another culture format is treated as unchanged and does not mark the
			// document dirty.
			var valueToStore = GetInvariantValue(value, culture);

			 // save time for comparison below
			if (storedValue == valueToStore)
			{
				return;
			}

			ContextualSelectedTagDataObject.Value = valueToStore;

			// The new value is written before the scale-aware validation because that check reads
			// it from the data object; if it fails, the callback puts back the invariant value
			// captured earlier and the ArgumentException carries the service's message to the
			// caller.
			ValidateValueTakingAccountScalesThenRestoreIfInvalid(() => ContextualSelectedTagDataObject.Value = storedValue);

			// new value is obtained to account for `ValidateValueTakingAccountScalesThenRestoreIfInvalid` method invoked `IValidationService.ValidateValueTakingAccountScale` 
			// which may have changed the value(s)
			UpdateContextualInputValue();

			// inform listeners of the changes
			OnPropertyChanged(nameof(ContextualSelectedTagDataObjectValue));
			OnPropertyChanged(nameof(ContextualSelectedTagDataObjectInvariantCultureValue));

			CurrentDocument.IsDirty = true;
		}

		private bool IsValidDataObjectValueWithReportCulture(IGenericDataObject tagDataObject, IXbrlDisplayItem selectedTag) =>
				_validationService.ValidateValue(CurrentDocument.FormatCulture,
								_dataService.GetFormatCultureBasedValue(CurrentDocument.FormatCulture, tagDataObject.Type, tagDataObject.Value),
								tagDataObject.Type, selectedTag?.ElementName ?? string.Empty, selectedTag?.TaxonomyId,
								IsDPMMode).IsValid;

		private ValidationResult ValidateInputValue(string value, string culture)
		{
			var contextualSelectedTag = GetContextualSelectedTag();

			var validationResult =
				_validationService.ValidateValue(culture,
								value,
								ContextualSelectedTagDataObject.Type,
								contextualSelectedTag?.ElementName ?? string.Empty,
								contextualSelectedTag?.TaxonomyId,
								IsDPMMode);

			ContextualSelectedTagDataObjectValueIsValid = validationResult.IsValid;

			return validationResult;
		}

		private IXbrlTag GetContextualSelectedTag()
		{
			// Non-DPM documents use the contextual tag; DPM documents look the tag up through the
			// selected cell's anchor.
			if (!_currentDocumentService.CurrentDocument.IsDPMDocument)
			{
				return ContextualSelectedTag;
			}

			//The orginal flx table editor was really easy to work with. As with the negative signage provider, special table
			//handling should be delegated to the DPM namespace - moving on - as even in the old model, there is only one item above in the tables
			return GetTagFromSelectedCell();
		}

		private void ValidateValueTakingAccountScalesThenRestoreIfInvalid(Action restoreValue)
		{
			var validationResult = ValidateValueTakingAccountScales();
			if (validationResult.IsValid)
			{
				return;
			}

			restoreValue();
			throw new ArgumentException(validationResult.ValidationMessage);
		}

		private ValidationResult ValidateValueTakingAccountScales()
		{
			// Calling the default value taking scale validation logic, if it fails we revert to the previous value.
			var validationResult = _validationService.ValidateValueTakingAccountScales
					(ContextualSelectedTagDataObject, GetContextualSelectedTag()?.TaxonomyId);
			// update UI
			ContextualSelectedTagDataObjectValueIsValid = validationResult.IsValid;

			return validationResult;
		}

		private string GetInvariantValue(string value, string culture) => _dataService
					.GetInvariantCultureValue(culture, ContextualSelectedTagDataObject.Type, value);

		private IXbrlTag GetTagFromSelectedCell()
		{
			// for DPM, contextual selected tag is always null as it doesn't have a direct 1 to 1 anchor to tag mapping like FS does
			var anchorId = ContextualSelectedTagAnchor.Id;
			// First throws if no tag refers to the anchor, so a DPM cell here must have at least
			// one tag.
			return _currentDocumentService.CurrentDocument.XbrlTags.GetTagsByAnchorRef(anchorId).First();
		}

		private void ValidateInputValueWithReportCulture(string valueToValidate)
			=> ValidateInputValue(valueToValidate, CurrentDocument.FormatCulture);

		private void _currentDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IRatDocument.IsDirty):
					OnPropertyChanged(nameof(WindowTitle));
					break;
				// The hypercube refresh is queued on the dispatcher rather than run inside the
				// property-change notification.
				case nameof(IRatDocument.TypedDomainMembers):	//This happens when a new Dimension Reference is created for the first time
					Dispatcher.BeginInvoke(new Action(() =>
					{
						_taxonomyViewModel.RefreshDisplayedHypercubes();
						UpdateContextualSelectedTagHypercubes();
					}));
					break;
			}
		}

		private void RemoveOldSegmentContentSelectionHandlers(CurrentDocumentSegmentChangedEvent eventArgs)
		{
			// Handlers are removed only when the event names an old segment that still exists in
			// the document.
			if (eventArgs is not
					{
						OldSegmentId: Guid oldSegmentId
					}
			)
			{
				return;
			}

			if (!_currentDocumentService.CurrentDocument.DocumentSegments.TryFind(oldSegmentId, out IRaSegmentContent previousSegment))
			{
				return;
			}

			// Weak handlers let segment content be collected without an explicit detach; removing
			// the old one stops stale selection events after a segment switch.
			WeakEventManager<DocumentSelection, EventArgs>
					.RemoveHandler(previousSegment.Content.Selection, SelectionChangedEventName,
							Selection_SelectionChanged);
		}

		/// <summary>
		/// Moves the caret to the start of the document range.
		/// </summary>
		private void ResetEditorCaret() => NewEditor.Document.CaretPosition = NewEditor.Document.Range.Start;

		private void AddNewSegmentContentSelectionHandler()
		{
			RadDocument currentSegmentContent = _currentDocumentService.CurrentDocument.CurrentSegment.Content;

			WeakEventManager<DocumentSelection, EventArgs>.AddHandler(currentSegmentContent.Selection,
					SelectionChangedEventName, Selection_SelectionChanged);
		}

		private void UpdateBookmarksVisibility()
		{
			Editor.Document.ShowBookmarks = ViewBookmarkEnabled;
		}
	}
}
