/*
 * Runs the dialog flow shared by the add and rename commands for definition nodes.
 * DoChangeDefinitionNode asks the subclass for an initial name and a suffix, then raises the
 * AddOrRenameDefinitionNodeView confirmation with a view model built from them. On confirmation,
 * it builds the suffixed labels and passes them to the subclass's ChangeDefinitionNode. Only a
 * true result marks the current document dirty. The command is enabled only for a non-null node.
 */
using System;
using Common.Commands;
using Common.Extensions;
using Common.Interaction;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Interfaces;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ConfigureTable;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.ConfigureTable
{
    internal abstract class AddOrRenameDefinitionNodeCommandBase : AsyncRelayCommand<DefinitionNode>
    {
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IInteractionDialogService _interactionDialogService;
        private readonly Func<string, string, AddOrUpdateDefinitionNodeViewModel> _addOrUpdateDefinitionNodeViewModelFactory;

        protected readonly ITaxonomyViewModel TaxonomyViewModel;
        protected readonly IDefinitionNodeChangingService DefinitionNodeChangingService;
        protected readonly string ExtensionPrefix;

        protected AddOrRenameDefinitionNodeCommandBase(
            ITaxonomyViewModel taxonomyViewModel,
            IDefinitionNodeChangingService definitionNodeChangingService,
            ICurrentDocumentService currentDocumentService,
            IInteractionDialogService interactionDialogService,
            Func<string, string, AddOrUpdateDefinitionNodeViewModel> addOrUpdateDefinitionNodeViewModelFactory)
        {
            TaxonomyViewModel = taxonomyViewModel;
            DefinitionNodeChangingService = definitionNodeChangingService;
            // The extension prefix is read once at construction. LanguageCode, in contrast, is
            // re-read from the current taxonomy on every access.
            ExtensionPrefix = TaxonomyViewModel.CurrentTaxonomy.ExtensionTaxonomy.ExtensionPrefix;
            _currentDocumentService = currentDocumentService;
            _interactionDialogService = interactionDialogService;
            _addOrUpdateDefinitionNodeViewModelFactory = addOrUpdateDefinitionNodeViewModelFactory;

            // Passing CanChangeDefinitionNode keeps the command disabled for a null node, so the
            // subclass hooks receive a node when run through the command.
            InitializeDelegates(DoChangeDefinitionNode, CanChangeDefinitionNode);
        }

        protected string LanguageCode => TaxonomyViewModel.CurrentTaxonomy.Language;

        /// <summary>
        /// The suffix returned here serves as both the dialog title and the label suffix.
        /// </summary>
        protected abstract string GetNameSuffix(DefinitionNode definitionNode);
        /// <summary>
        /// The name returned here is the dialog's initial value.
        /// </summary>
        protected abstract string GetName(DefinitionNode definitionNode);
        /// <summary>
        /// Applies the edit and reports whether anything changed. A false result leaves the
        /// document clean.
        /// </summary>
        protected abstract bool ChangeDefinitionNode(DefinitionNode definitionNode, string label, string labelInEnglish);

        protected void DoChangeDefinitionNode(DefinitionNode definitionNode)
        {
            string name = GetName(definitionNode);
            string nameSuffix = GetNameSuffix(definitionNode);

            _interactionDialogService.GetInteractionRequest<InteractionRequest<Confirmation>>(
                    "AddOrRenameDefinitionNodeView")
                .Raise(
                    new Confirmation
                    {
                        Title = nameSuffix.CapitalizeFirstChar(),
                        Content = _addOrUpdateDefinitionNodeViewModelFactory.Invoke(name, nameSuffix)
                    },
                    confirmation =>
                    {
                        if (!confirmation.Confirmed)
                        {
                            return;
                        }

                        // Content is the view model built by the factory above, cast back to read
                        // the entered labels.
                        var vm = (AddOrUpdateDefinitionNodeViewModel)confirmation.Content;

                        string label = DefinitionNodeDisplayLabelHelper.AddSuffixIfNeeded(
                            vm.AddOrUpdateDefinitionNodeControlViewModel.Label,
                            nameSuffix);
                        string labelInEnglish =
                            vm.AddOrUpdateDefinitionNodeControlViewModel.LabelInEnglishControlViewModel.LabelInEnglish;
                        // A blank English label stays empty rather than being suffixed.
                        string labelInEnglishWithSuffix = string.IsNullOrWhiteSpace(labelInEnglish)
                            ? string.Empty
                            : DefinitionNodeDisplayLabelHelper.AddSuffixIfNeeded(labelInEnglish, nameSuffix);

                        // The subclass gets the final labels; the document is marked dirty only
                        // after it confirms the change.
                        if (!ChangeDefinitionNode(definitionNode, label, labelInEnglishWithSuffix))
                        {
                            return;
                        }

                        _currentDocumentService.CurrentDocument.MakeDirty();
                    });
        }

        private static bool CanChangeDefinitionNode(DefinitionNode definitionNode) => definitionNode != null;
    }
}
