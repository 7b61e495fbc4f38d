/*
 * Adds a domain member beneath an axis or beneath an existing member, using the base class dialog
 * flow with an empty starting name and the "member" suffix. Both cases create an extension node,
 * link it to its axis through DimensionId, and register it with the current taxonomy. Any other
 * node type returns false, so the base class does not mark the document dirty.
 */
using GalveRia.Commands.Contracts;
using System.Linq;
using Data;
using GalveRia.Interfaces;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ConfigureTable;
using System;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.ConfigureTable
{
    internal sealed class AddDomainMemberCommand : AddOrRenameDefinitionNodeCommandBase, IAddDomainMemberCommand
    {
        public AddDomainMemberCommand(
            ITaxonomyViewModel taxonomyViewModel,
            IInteractionDialogService interactionDialogService,
            IDefinitionNodeChangingService definitionNodeChangingService,
            ICurrentDocumentService currentDocumentService,
            Func<string, string, AddOrUpdateDefinitionNodeViewModel> addOrUpdateDefinitionNodeViewModelFactory) : base(
            taxonomyViewModel,  
            definitionNodeChangingService, 
            currentDocumentService, 
            interactionDialogService,
            addOrUpdateDefinitionNodeViewModelFactory)
        {
        }

        /// <summary>
        /// The same suffix serves as the dialog title and the label suffix, whatever node is
        /// passed.
        /// </summary>
        protected override string GetNameSuffix(DefinitionNode definitionNode) => "member";

        /// <summary>
        /// An empty name means the dialog opens with no prefilled label.
        /// </summary>
        protected override string GetName(DefinitionNode definitionNode) => string.Empty;

        protected override bool ChangeDefinitionNode(DefinitionNode definitionNode, string label, string labelInEnglish)
        {
            switch (definitionNode)
            {
                // Under an axis, the first domain added becomes the default and is selected. Later
                // domains are not defaults and leave the axis default id as it was.
                case DimensionNode dimension:
                    // The dimension's existing domains are passed as the siblings of the new node.
                    DomainMemberNode defaultDomainMemberNode = DefinitionNodeChangingService
                        .CreateDomainMemberNode(
                            label,
                            labelInEnglish,
                            ExtensionPrefix,
                            LanguageCode,
                            dimension.Domains.Cast<DefinitionNode>());
                    defaultDomainMemberNode.IsExtension = true;
                    // Domains.Any() is evaluated before the add below. A dimension with no domains
                    // gets a member with IsSelected and IsDefault both true; a dimension with two
                    // domains gets a third with both false.
                    defaultDomainMemberNode.IsSelected = !dimension.Domains.Any();
                    // The dimension's Name becomes the member's DimensionId. AddAxisCommand passes
                    // this value to GetExtensionDimensionById to find the axis again.
                    defaultDomainMemberNode.DimensionId = dimension.Name;
                    defaultDomainMemberNode.IsDefault = !dimension.Domains.Any();
                    // Only a new default becomes the axis default; it is set before the add.
                    if (defaultDomainMemberNode.IsDefault)
                    {
                        dimension.DimensionDefaultMemberId = defaultDomainMemberNode.Id;
                    }
                    dimension.Domains.Add(defaultDomainMemberNode);
                    TaxonomyViewModel.CurrentTaxonomy.AddExtensionDomain(defaultDomainMemberNode);
                    return true;

                case DomainMemberNode domain:
                    // For a nested member, the parent's children are the siblings passed to the
                    // creation service.
                    DomainMemberNode memberNode = DefinitionNodeChangingService.CreateDomainMemberNode(
                        label, 
                        labelInEnglish,
                        ExtensionPrefix,
                        LanguageCode,
                        domain.Children.Cast<DefinitionNode>());
                    memberNode.IsExtension = true;
                    // The parent's DimensionId is copied down, so members at any depth point to
                    // the same axis.
                    memberNode.DimensionId = domain.DimensionId;
                    // A nested member is never a default and never changes the axis default id.
                    memberNode.IsDefault = false;

                    domain.Children.Add(memberNode);
                    TaxonomyViewModel.CurrentTaxonomy.AddExtensionDomain(memberNode);
                    return true;

                default:
                    // Returning false makes the base class skip marking the document dirty.
                    return false;
            }
        }
    }
}
