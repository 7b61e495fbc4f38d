/*
 * Renames an existing axis or domain member through the base class dialog. The dialog is prefilled
 * with the node's display label and titled by kind. The rename applies only when the managing
 * service allows updating that dimension or domain. The label is then updated, and the taxonomy's
 * name-keyed caches are refreshed using the node's previous name.
 */
using GalveRia.Commands.Contracts;
using System;
using Data;
using GalveRia.Interfaces;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ConfigureTable;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.ConfigureTable
{
    internal sealed class RenameDefinitionNodeCommand : AddOrRenameDefinitionNodeCommandBase, IRenameDefinitionNodeCommand
    {
        private readonly IDefinitionNodeManagingService _definitionNodeManagingService;

        public RenameDefinitionNodeCommand(
            ITaxonomyViewModel taxonomyViewModel,
            IInteractionDialogService interactionDialogService,
            IDefinitionNodeChangingService definitionNodeChangingService,
            Func<string, string, AddOrUpdateDefinitionNodeViewModel> addOrUpdateDefinitionNodeViewModelFactory,
            IDefinitionNodeManagingService definitionNodeManagingService, 
            ICurrentDocumentService currentDocumentService) : base(
            taxonomyViewModel,  
            definitionNodeChangingService, 
            currentDocumentService, 
            interactionDialogService,
            addOrUpdateDefinitionNodeViewModelFactory)
        {
            this._definitionNodeManagingService = definitionNodeManagingService;
        }

        protected override string GetNameSuffix(DefinitionNode definitionNode)
        {
            // Any IDimensionNode is treated as an axis; every other node uses "member".
            return definitionNode is IDimensionNode ? "axis" : "member";
        }

        protected override string GetName(DefinitionNode definitionNode)
        {
            return definitionNode.DisplayLabel;
        }

        protected override bool ChangeDefinitionNode(DefinitionNode definitionNode, string label, string labelInEnglish)
        {
            // The dimension test runs first. The domain test only applies when the node was not
            // accepted as a dimension rename, and it also requires a DomainMemberNode.
            bool isDimensionRename = definitionNode is IDimensionNode dimensionNode && _definitionNodeManagingService.CanUpdateDimensionNode(dimensionNode);
            bool isDomainRename = !isDimensionRename && definitionNode is DomainMemberNode domainMemberNode && _definitionNodeManagingService.CanUpdateDomainNode(domainMemberNode);

            if (!isDimensionRename && !isDomainRename)
            {
                // A refused or unrecognized node returns false, so the base class leaves the
                // document clean.
                return false;
            }

            // Name is read before UpdateLabel runs, so the cache update receives the pre-update
            // name together with the node.
            string oldName = definitionNode.Name;
            DefinitionNodeChangingService.UpdateLabel(definitionNode, label, labelInEnglish, ExtensionPrefix, LanguageCode);
            TaxonomyViewModel.CurrentTaxonomy.UpdateDefinitionNodeCachesByName(oldName, definitionNode);

            return true;
        }
    }
}
