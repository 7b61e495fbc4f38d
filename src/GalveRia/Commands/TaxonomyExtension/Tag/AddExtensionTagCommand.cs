/*
 * Adds a new extension node to the taxonomy tree once the user confirms a create-tag dialog. The
 * base class binds CanChangeExtensionTag and DoChangeExtensionTag as the command's delegates.
 * DoChangeExtensionTag raises the dialog, and its callback builds the node either from entered
 * properties or as a clone of an existing node. It then records anchoring tag names, places the
 * node in the tree relative to the dialog's base node and registers it in the taxonomy caches.
 * Finally it expands the parent, selects the node and marks the document dirty.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Data;
using Prism.Interactivity.InteractionRequest;
using Prism.Logging;
using GalveRia.TaxonomyExtension.Models;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts.Events;
using GalveRia.Interfaces;
using GalveRia.TaxonomyExtension.ChangeTagProperties;
using SuccincT.Options;
using TaxonomyData;
using TaxonomyData.Enums;
using static Common.Constants.XbrliItemTypeNames;
using static GalveRia.Properties.Resources;
using static GalveRia.InteractionDialogNames;
using Confirmation = Prism.Interactivity.InteractionRequest.Confirmation;

namespace GalveRia.Commands.TaxonomyExtension.Tag
{
	using Common.Events;
	using Common.Extensions;
	using Common.Interaction;
	using GalveRia.TaxonomyExtension;
	using GalveRia.TaxonomyExtension.CreateTag;
	using EnsureThat;

	internal sealed class AddExtensionTagCommand : ChangeExtensionTagCommandBase, IAddExtensionTagCommand
	{
		private readonly IInteractionDialogService _interactionDialogService;
		private readonly Func<CreateExtensionTagDialogViewModel> _createExtensionTagDialogViewModelFactory;
		private readonly IChangeTagPropertiesViewModelMapper _changeTagPropertiesViewModelMapper;
		private readonly ITaxonomyViewModel _taxonomyViewModel;
		private readonly ILoggerFacade _logger;

		public AddExtensionTagCommand(
			ITaxonomyViewModel taxonomyViewModel,
			ICurrentDocumentService currentDocumentService,
			IInteractionDialogService interactionDialogService,
			Func<CreateExtensionTagDialogViewModel> createExtensionTagDialogViewModelFactory,
			IChangeTagPropertiesViewModelMapper changeTagPropertiesViewModelMapper,
			ILoggerFacade logger)
			: base(taxonomyViewModel, currentDocumentService)
		{
			taxonomyViewModel.EnsureThat(nameof(taxonomyViewModel)).IsNotNull();
			interactionDialogService.EnsureThat(nameof(interactionDialogService)).IsNotNull();
			createExtensionTagDialogViewModelFactory.EnsureThat(nameof(createExtensionTagDialogViewModelFactory)).IsNotNull();
			changeTagPropertiesViewModelMapper.EnsureThat(nameof(changeTagPropertiesViewModelMapper)).IsNotNull();
			logger.EnsureThat(nameof(logger)).IsNotNull();

			_taxonomyViewModel = taxonomyViewModel;
			_interactionDialogService = interactionDialogService;
			_createExtensionTagDialogViewModelFactory = createExtensionTagDialogViewModelFactory;
			_changeTagPropertiesViewModelMapper = changeTagPropertiesViewModelMapper;
			_logger = logger;
		}

		/// <summary>
		/// The null check comes first because the abstract branch calls GetSectionNode on the node.
		/// </summary>
		protected override bool CanChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			// Besides monetary fact nodes, any abstract node except the section root can serve as
			// an anchor, since the new node is then appended as its child; both need extension
			// support.
			return taxonomyNode != null && (base.CanChangeExtensionTag(taxonomyNode) || (TaxonomyViewModel.IsTaxonomyExtensionSupported && taxonomyNode.IsAbstract && !taxonomyNode.Equals(taxonomyNode.GetSectionNode())));
		}

		protected override void DoChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			// The current taxonomy and the node the command was invoked on are handed to the
			// dialog through these parameters.
			var interactionParams = new CreateExtensionTagDialogInteractionParams(TaxonomyViewModel.CurrentTaxonomy, taxonomyNode);

			// The factory is called on every run, so each dialog gets a fresh view model. The
			// callback receives the confirmation after the dialog closes.
			GetCreateExtensionTagDialogRequest().Raise(new ConfirmationWithParams
			{
				Title = CreateExtensionTagDialogViewTitle,
				Content = _createExtensionTagDialogViewModelFactory(),
				InteractionParams = interactionParams
			}, confirmation =>
			{
				// A cancelled dialog leaves the tree and the document untouched.
				if (!confirmation.Confirmed)
					return;

				// The cast expects the content to still be the view model supplied as Content
				// above.
				var createExtensionTagDialogViewModel = (CreateExtensionTagDialogViewModel) confirmation.Content;

				TaxonomyNode extensionTaxonomyNode = CreateExtensionTaxonomyNode(createExtensionTagDialogViewModel);
				FillAnchoringProperties(createExtensionTagDialogViewModel.ChangeTagPropertiesViewModel, extensionTaxonomyNode);
				InsertTaxonomyNodeRelativeSelected(createExtensionTagDialogViewModel, extensionTaxonomyNode);
				AddTaxonomyNodeToCaches(extensionTaxonomyNode);

				// ParentNode is only set by InsertTaxonomyNodeRelativeSelected, so this line must
				// follow the insertion. Expanding the parent lets the newly selected node be
				// shown.
				extensionTaxonomyNode.ParentNode.IsExpanded = true;
				_taxonomyViewModel.SelectedNode = extensionTaxonomyNode;

				_taxonomyViewModel.RaisePresentationChanged();
				CurrentDocumentService.CurrentDocument.MakeDirty();

				_logger.Info($"Extension taxonomy node {extensionTaxonomyNode.Name} created.");
			});
		}

		/// <summary>
		/// The request is looked up by the name of CreateExtensionTagDialog, so the dialog service
		/// must hold a request under that key.
		/// </summary>
		private InteractionRequest<Confirmation> GetCreateExtensionTagDialogRequest()
		{
			return _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>(nameof(CreateExtensionTagDialog));
		}

		private TaxonomyNode CreateExtensionTaxonomyNode(CreateExtensionTagDialogViewModel viewModel)
		{
			// Tag-creating mode builds the node from the entered properties. Otherwise the node is
			// a copy of the node the user selected in the dialog.
			return viewModel.IsInTagCreatingMode
				? CreateExtensionTaxonomyNodeFromTagProperties(viewModel.TaxonomyNodeForSettingProperties, viewModel.ChangeTagPropertiesViewModel)
				: CreateExtensionTaxonomyNodeFromExisting(viewModel.SelectedTaxonomyNode);
		}

		private TaxonomyNode CreateExtensionTaxonomyNodeFromTagProperties(TaxonomyNode baseTaxonomyNode, ChangeTagPropertiesViewModel changeTagPropertiesViewModel)
		{
			// The clone is first reset to defaults: no core section code, manually created,
			// concrete, monetary item type and removable.
			TaxonomyNode extensionTaxonomyNode = baseTaxonomyNode.Clone();

			extensionTaxonomyNode.CoreSectionCode = Option<string>.None();
			extensionTaxonomyNode.IsManuallyCreated = true;
			extensionTaxonomyNode.IsAbstract = false;
			extensionTaxonomyNode.Type = "xbrli:monetaryItemType";
			extensionTaxonomyNode.IsNonRemovable = false;

			// The mapper runs after those defaults, so any property it sets overrides them.
			_changeTagPropertiesViewModelMapper.Map(changeTagPropertiesViewModel, extensionTaxonomyNode);
			// The usage state is computed after mapping, so the lookup uses the node's name as
			// mapped.
			extensionTaxonomyNode.TagState = GetNodeUsageIndicator(extensionTaxonomyNode);

			return extensionTaxonomyNode;
		}

		/// <summary>
		/// Returns Used when the current document has at least one fact with the node's element
		/// name, and NotUsed when it has none.
		/// </summary>
		private TagUsageIndicator GetNodeUsageIndicator(TaxonomyNodeBase taxonomyNode)
		{
			IReadOnlyCollection<IXbrlFact> facts = CurrentDocumentService.CurrentDocument.XbrlTags.GetFactsByElementName(taxonomyNode.Name);
			return facts.Any()
				? TagUsageIndicator.Used
				: TagUsageIndicator.NotUsed;
		}

		private static TaxonomyNode CreateExtensionTaxonomyNodeFromExisting(TaxonomyNode taxonomyNodeToCopy)
		{
			TaxonomyNode extensionTaxonomyNode = taxonomyNodeToCopy.Clone();

			// A copy of a user-created node gets no core section code. A copy of any other node
			// takes the section code of the node it was copied from.
			extensionTaxonomyNode.CoreSectionCode = taxonomyNodeToCopy.IsManuallyCreated
				? Option<string>.None()
				: taxonomyNodeToCopy.GetSectionCode();

			return extensionTaxonomyNode;
		}

		/// <summary>
		/// A concrete base node gets the new node as its next sibling. For example, a base with
		/// Order 4 at index 2 yields index 3 and Order 5, and later siblings' Order values are not
		/// shifted. An abstract base gets the new node appended as its last child, with Order one
		/// above the current last child (7 gives 8), or 0 when it has no children.
		/// </summary>
		private static void InsertTaxonomyNodeRelativeSelected(CreateExtensionTagDialogViewModel viewModel, TaxonomyNode extensionTaxonomyNode)
		{
			TaxonomyNode parentNode = viewModel.BaseTaxonomyNode.IsAbstract
				? viewModel.BaseTaxonomyNode
				: viewModel.BaseTaxonomyNode.ParentNode;

			extensionTaxonomyNode.ParentNode = parentNode;

			if (!viewModel.BaseTaxonomyNode.IsAbstract)
			{
				extensionTaxonomyNode.Order = viewModel.BaseTaxonomyNode.Order + 1;
				parentNode.Children.Insert(parentNode.Children.IndexOf(viewModel.BaseTaxonomyNode) + 1, extensionTaxonomyNode);
			}
			else
			{
				extensionTaxonomyNode.Order = parentNode.Children.Any()
					? parentNode.Children.Last().Order + 1
					: 0;

				parentNode.Children.Add(extensionTaxonomyNode);
			}
		}

		private void AddTaxonomyNodeToCaches(TaxonomyNode taxonomyNode)
		{
			TaxonomyViewModel.CurrentTaxonomy.AddTaxonomyNodeToCaches(taxonomyNode);
		}
	}
}
