/*
 * Adds an axis to a hypercube through the AddAxisView dialog. The dialog gets a new
 * AddAxisViewModel plus the current taxonomy and the target hypercube. On confirmation, the
 * callback either attaches an existing dimension or creates a new one. A new dimension gets "axis"
 * labels, is added to the hypercube, and is registered as an extension dimension. Both paths mark
 * the current document dirty, while a cancelled dialog changes nothing.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Linq;
using Common.Commands;
using Common.Interaction;
using Data;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Interfaces;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ConfigureTable.Axes;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.ConfigureTable
{
    internal sealed class AddAxisCommand : AsyncRelayCommand<HypercubeNode>, IAddAxisCommand
    {
        private readonly ITaxonomyViewModel _taxonomyViewModel;
        private readonly Func<AddAxisViewModel> _addAxisViewModelFactory;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly IDefinitionNodeChangingService _definitionNodeChangingService;
        private readonly ICurrentDocumentService _currentDocumentService;

        public AddAxisCommand(
            ITaxonomyViewModel taxonomyViewModel,
            Func<AddAxisViewModel> addAxisViewModelFactory,
            IInteractionDialogService interactionDialogService,
            IDefinitionNodeChangingService definitionNodeChangingService,
            ICurrentDocumentService currentDocumentService)
        {
            _taxonomyViewModel = taxonomyViewModel;
            _addAxisViewModelFactory = addAxisViewModelFactory;
            _interactionDialogService = interactionDialogService;
            _definitionNodeChangingService = definitionNodeChangingService;
            _currentDocumentService = currentDocumentService;

            // No can-execute delegate is passed, so a null hypercube is filtered inside DoAddAxis
            // instead.
            InitializeDelegates(DoAddAxis);
        }

        private void DoAddAxis(HypercubeNode hypercubeNode)
        {
            if (hypercubeNode == null)
            {
                return;
            }

            // This taxonomy instance is captured before the dialog and used in the callback for
            // lookups and registration. The language for a new node, by contrast, is read from the
            // view model when the dialog closes.
            ApplicationTaxonomy taxonomy = _taxonomyViewModel.CurrentTaxonomy;

            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>("AddAxisView")
                .Raise(
                    new ConfirmationWithParams
                    {
                        Title = GalveRia.Properties.Resources.ConfigureTableAddAxisDialogTitle,
                        Content = _addAxisViewModelFactory.Invoke(),
                        InteractionParams = new AddAxisInteractionParams(taxonomy, hypercubeNode)
                    }, 
                    confirmation =>
                    {
                        if (!confirmation.Confirmed)
                        {
                            return;
                        }

                        // Content is the view model created by the factory above, cast back so the
                        // user's choices can be read.
                        AddAxisViewModel addAxisViewModel = (AddAxisViewModel)confirmation.Content;

                        if (addAxisViewModel.ShouldAddExistingAxis)
                        {
                            // A selected domain member is resolved to its owning extension
                            // dimension through its DimensionId. Any other selection is taken as
                            // the dimension itself.
                            IDimensionNode dimensionNode = addAxisViewModel.SelectedNode is DomainMemberNode selectedNode
                                ? (IDimensionNode) taxonomy.GetExtensionDimensionById(selectedNode.DimensionId)
                                : addAxisViewModel.SelectedNode as IDimensionNode;
                            // Attaching an existing axis only appends it to this hypercube;
                            // nothing new is registered with the taxonomy.
                            hypercubeNode.Dimensions.Add(dimensionNode);
                            _currentDocumentService.CurrentDocument.MakeDirty();
                            return;
                        }

                        // The entered label is passed through the suffix helper with "axis" before
                        // the node is created.
                        string label = DefinitionNodeDisplayLabelHelper.AddSuffixIfNeeded(
                            addAxisViewModel.AddOrUpdateDefinitionNodeControlViewModel.Label, 
                            "axis");
                        string labelInEnglish = addAxisViewModel.AddOrUpdateDefinitionNodeControlViewModel.LabelInEnglishControlViewModel.LabelInEnglish;
                        // A blank or whitespace-only English label becomes an empty string rather
                        // than being suffixed.
                        string labelInEnglishWithSuffix = string.IsNullOrWhiteSpace(labelInEnglish)
                            ? string.Empty
                            : DefinitionNodeDisplayLabelHelper.AddSuffixIfNeeded(labelInEnglish, "axis");

                        // The hypercube's current dimensions are passed along with the prefix and
                        // language, so the creation service sees the sibling nodes.
                        DimensionNode newDimensionNode = _definitionNodeChangingService.CreateDimensionNode(
                            label,
                            labelInEnglishWithSuffix,
                            taxonomy.ExtensionTaxonomy.ExtensionPrefix,
                            _taxonomyViewModel.CurrentTaxonomy.Language,
                            hypercubeNode.Dimensions.Cast<DefinitionNode>());

                        // The new node goes into the hypercube and into the taxonomy's extension
                        // dimensions before the document is marked dirty.
                        hypercubeNode.Dimensions.Add(newDimensionNode);
                        taxonomy.AddExtensionDimension(newDimensionNode);
                        _currentDocumentService.CurrentDocument.MakeDirty();
                    });
        }
    }
}
