/*
 * Edits a manually created extension element and carries the change to every place the element is
 * used. On confirmation, each extension node in the taxonomy with the edited element's name is
 * replaced by an updated copy built from the dialog's property view model. For each copy, the
 * taxonomy caches are updated, associated tags get the new name, period type and period reference,
 * and calculation nodes are edited. Tags are saved and change events raised only when some tag was
 * touched, while every confirmation marks the document dirty and logs the edit.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Linq;
using Common.Commands;
using Common.Events;
using Common.Extensions;
using Common.Interaction;
using Data;
using Data.Interfaces;
using EnsureThat;
using CommonServiceLocator;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;
using GalveRia.Interfaces;
using GalveRia.Properties;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ChangeTagProperties;
using GalveRia.TaxonomyExtension.EditTag;
using Services.Application.Contracts;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts.Events;
using TaxonomyData;
using TaxonomyData.Enums;
using Calculations.Contracts.Services;

namespace GalveRia.Commands.TaxonomyExtension.Tag
{
	internal sealed class EditExtensionTagCommand :
		EditOrDeleteExtensionTagCommandBase, IEditExtensionTagCommand
	{
		private readonly IInteractionDialogService _interactionDialogService;
		private readonly Func<EditExtensionTagDialogViewModel> _editExtensionTagDialogViewModelFactory;
		private readonly IChangeTagPropertiesViewModelMapper _changeTagPropertiesViewModelMapper;
		private readonly IExtensionCalculationNodeEditingService _extensionCalculationNodeEditingService;
		private readonly ILoggerFacade _logger;
		private IReportingSettingsService _reportingSettingsService;
		/// <summary>
		/// Resolved from the service locator on first use and kept in the backing field, so later
		/// calls reuse that instance.
		/// </summary>
		private IReportingSettingsService ReportingSettingsService => 
			_reportingSettingsService ?? (_reportingSettingsService = ServiceLocator.Current.GetInstance<IReportingSettingsService>());

		public EditExtensionTagCommand(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService,
			IInteractionDialogService interactionDialogService,
			Func<EditExtensionTagDialogViewModel> editExtensionTagDialogViewModelFactory,
			IChangeTagPropertiesViewModelMapper changeTagPropertiesViewModelMapper,
			IExtensionCalculationNodeEditingService extensionCalculationNodeEditingService,
			ILoggerFacade logger)
			: base(taxonomyViewModel, currentDocumentService)
		{
			Ensure.That(interactionDialogService, nameof(interactionDialogService)).IsNotNull();
			Ensure.That(editExtensionTagDialogViewModelFactory, nameof(editExtensionTagDialogViewModelFactory)).IsNotNull();
			Ensure.That(changeTagPropertiesViewModelMapper, nameof(changeTagPropertiesViewModelMapper)).IsNotNull();
			Ensure.That(extensionCalculationNodeEditingService, nameof(extensionCalculationNodeEditingService)).IsNotNull();
			Ensure.That(logger, nameof(logger)).IsNotNull();
			_interactionDialogService = interactionDialogService;
			_editExtensionTagDialogViewModelFactory = editExtensionTagDialogViewModelFactory;
			_changeTagPropertiesViewModelMapper = changeTagPropertiesViewModelMapper;
			_extensionCalculationNodeEditingService = extensionCalculationNodeEditingService;
			_logger = logger;
		}

		protected override bool CanChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			// Adds to the base checks the requirement that the node was created manually.
			return base.CanChangeExtensionTag(taxonomyNode) && taxonomyNode.IsManuallyCreated;
		}

		protected override void DoChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			var editExtensionTagDialogInteractionParams = new EditExtensionTagDialogInteractionParams(taxonomyNode);

			var editExtensionTagDialogRequest = GetEditExtensionTagDialogRequest();

			editExtensionTagDialogRequest.Raise(new ConfirmationWithParams
			{
				Title = Resources.EditExtensionTagDialogViewTitle,
				Content = _editExtensionTagDialogViewModelFactory(),
				InteractionParams = editExtensionTagDialogInteractionParams
			}, confirmation =>
			{
				if (!confirmation.Confirmed)
				{
					return;
				}

				var viewModel = (EditExtensionTagDialogViewModel)confirmation.Content;

				// The lookup uses the node's name before any update, and ToList fixes the set of
				// nodes first. The non-short-circuiting | makes every node be updated even after
				// one reports tags. For example, results false, true, false give true, and all
				// three nodes are replaced.
				var tagWasChanged = TaxonomyViewModel.CurrentTaxonomy.GetExtensionTaxonomyNodesByElementName(taxonomyNode.Name)
					.ToList()
					.Aggregate(false, (current, tn) => current | UpdateTaxonomyNode(tn, viewModel.ChangeTagPropertiesViewModel));

				// Skipped when none of the replaced nodes had associated tags.
				if (tagWasChanged)
				{
					CurrentDocumentService.CurrentDocument.XbrlTags.SaveChanges();
					DomainEvents.Raise(new TagsCollectionChangedEvent());
					DomainEvents.Raise(new ChangeSelectionRequestedEvent());
				}

				// Runs on every confirmation, even when no tag changed.
				CurrentDocumentService.CurrentDocument.MakeDirty();
				_logger.Info($"Extension taxonomy node {taxonomyNode.Name} edited.");
			});
		}

		private InteractionRequest<Confirmation> GetEditExtensionTagDialogRequest()
		{
			return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("EditExtensionTagDialog");
		}

		private bool UpdateTaxonomyNode(TaxonomyNode taxonomyNode, ChangeTagPropertiesViewModel viewModel)
		{
			var updatedTaxonomyNode = CreateUpdatedTaxonomyNode(taxonomyNode, viewModel);

			// The steps below receive both the node object and its updated copy, so each can use
			// the old and new values.
			taxonomyNode.Replace(updatedTaxonomyNode);

			UpdateCachesUsingTaxonomyNode(taxonomyNode, updatedTaxonomyNode);
			var tagsToBeUpdated = GetAssociatedTags(taxonomyNode);
			UpdateAssociatedTags(tagsToBeUpdated, taxonomyNode, updatedTaxonomyNode.Name, updatedTaxonomyNode.PeriodType);
			_extensionCalculationNodeEditingService.EditCalculationNodes(taxonomyNode, updatedTaxonomyNode);

			// Reports whether any tags were associated; the dialog callback uses this to decide on
			// saving and raising events.
			return tagsToBeUpdated.IsNotEmpty();
		}

		private TaxonomyNode CreateUpdatedTaxonomyNode(TaxonomyNode taxonomyNode, ChangeTagPropertiesViewModel changeTagPropertiesViewModel)
		{
			var updatedTaxonomyNode = taxonomyNode.Clone(false, false);
			// The copy is given the original's UniqueId explicitly, so the replacement keeps the
			// node's identity whatever Clone assigns.
			updatedTaxonomyNode.UniqueId = taxonomyNode.UniqueId;

			_changeTagPropertiesViewModelMapper.Map(changeTagPropertiesViewModel, updatedTaxonomyNode);
			FillAnchoringProperties(changeTagPropertiesViewModel, updatedTaxonomyNode);
			return updatedTaxonomyNode;
		}

		private void UpdateCachesUsingTaxonomyNode(TaxonomyNode taxonomyNode, TaxonomyNode updatedTaxonomyNode)
		{
			TaxonomyViewModel.CurrentTaxonomy.UpdateCachesUsingTaxonomyNode(taxonomyNode, updatedTaxonomyNode);
		}

		private void UpdateAssociatedTags(System.Collections.Generic.IEnumerable<IXbrlTag> tags, TaxonomyNodeBase taxonomyNode, string newName, PeriodType periodType)
		{
			foreach (var tag in tags)
			{
				tag.ElementName = newName;
				tag.PeriodType = periodType;
				// The period reference is recomputed from the new period type, the node's label
				// type and the tag's existing category id, so each tag keeps its category.
				tag.PeriodReference = GetPeriod(periodType, taxonomyNode, tag.PeriodReference);
				CurrentDocumentService.CurrentDocument.XbrlTags.Update(tag);
			}
		}

		private XbrlPeriod GetPeriod(PeriodType periodType, TaxonomyNodeBase taxonomyNode, XbrlPeriod oldPeriod)
		{
			return ReportingSettingsService.GetPeriodReference(periodType, taxonomyNode.LabelType, oldPeriod.CategoryId);
		}
	}
}
