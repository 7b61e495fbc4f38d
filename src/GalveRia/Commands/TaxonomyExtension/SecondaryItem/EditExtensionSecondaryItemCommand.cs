/*
 * Edits an extension secondary item, a domain member flagged as an extension, through a
 * confirmation dialog prefilled with its display label. On confirmation, the old node is removed
 * from its parent and replaced by a clone carrying the view model's label, name and derived id.
 * The document is then marked dirty and the displayed hypercubes are refreshed. Finally, explicit
 * member references in associated tags are rewritten from the old name to the new one, and caches
 * for the member's dimension are updated.
 */
using GalveRia.Commands.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DevExpressExtensions;
using Common.Extensions;
using Common.Interaction;
using Data;
using EnsureThat;
using Prism.Interactivity.InteractionRequest;
using GalveRia.Interfaces;
using GalveRia.Properties;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using GalveRia.TaxonomyExtension.SecondaryItem;
using TaxonomyData;

namespace GalveRia.Commands.TaxonomyExtension.SecondaryItem
{
    internal sealed class
        EditExtensionSecondaryItemCommand : ChangeExtensionSecondaryItemCommandBase, IEditExtensionSecondaryItemCommand
    {
        private readonly ITaxonomyViewModel _taxonomyViewModel;

        public EditExtensionSecondaryItemCommand(
            ITaxonomyViewModel taxonomyViewModel,
            ICurrentDocumentService currentDocumentService,
            IInteractionDialogService interactionDialogService,
            Func<EditOrCreateExtensionSecondaryItemViewModel> editOrCreateExtensionSecondaryItemViewModelFactory) : base(
            taxonomyViewModel,
            currentDocumentService,
            interactionDialogService,
            editOrCreateExtensionSecondaryItemViewModelFactory)
        {
            // The taxonomy view model also goes to the base class; it is kept here for the
            // hypercube refresh after an edit.
            Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();
            this._taxonomyViewModel = taxonomyViewModel;

            InitializeDelegates(DoChangeExtensionSecondaryItem, CanChangeExtensionSecondaryItem);
        }

        public override bool CanChangeExtensionSecondaryItem(object node)
        {
            // Anything that is not a DomainMemberNode, or that lacks the IsExtension flag, keeps
            // the command disabled.
            return node is DomainMemberNode dmn && dmn.IsExtension;
        }

        public override void DoChangeExtensionSecondaryItem(object node)
        {
            // The direct cast relies on the can-execute check having admitted only
            // DomainMemberNode values.
            DomainMemberNode domainItem = (DomainMemberNode) node;

            GetCreateExtensionTagDialogRequest().Raise(
                new ConfirmationWithParams
                {
                    Title = Resources.EditOrCreateExtensionSecondaryItemViewModelTitle,
                    Content = this.EditOrCreateExtensionSecondaryItemViewModelFactory.Invoke(),
                    InteractionParams = new EditExtensionSecondaryItemDialogInteractionParams(domainItem.DisplayLabel)
                }, 
                confirmation =>
                {
                    if (!confirmation.Confirmed)
                    {
                        return;
                    }

                    // The parent is looked up while the old node is still attached, then the old
                    // node is removed; the edit replaces the node instead of changing it in place.
                    IDomainMemberNode parent = GetParentDomainNode(domainItem);
                    parent.Children.Remove(domainItem);

                    DomainMemberNode newDomainItem =
                        UpdateExtensionDomainUsingViewModelProperties((EditOrCreateExtensionSecondaryItemViewModel) confirmation.Content, domainItem);
                    parent.Children.Add(newDomainItem);

                    this.CurrentDocumentService.CurrentDocument.MakeDirty();
                    // The refresh runs after the replacement so the displayed hypercubes show the
                    // new node while keeping their selection.
                    this._taxonomyViewModel.RefreshDisplayedHypercubesStoringTheirSelection();

                    // The old node is passed so that tags still referencing its name can be found.
                    UpdateAssociatedTagsIfNeeded(domainItem, newDomainItem);

                    // Caches are updated for the new node's dimension, which it keeps from the
                    // clone.
                    UpdateCaches(newDomainItem.DimensionId);
                });
        }

        private void UpdateAssociatedTagsIfNeeded(IDomainMemberNode domainItem, IDomainMemberNode updatedDomainItem)
        {       
            // With no associated tags, the method returns without calling SaveChanges.
            IReadOnlyCollection<IXbrlTag> associated = GetAssociatedTags(domainItem);                     
            if (!associated.Any())
            {
                return;
            }

            foreach (IXbrlTag tag in associated)
            {
                foreach (BaseDomainMemberReference reference in tag.ScenarioContent)
                {
                    // Only explicit references whose Member equals the old name are rewritten;
                    // other references are left as they are.
                    if (reference is ExplicitDomainMemberReference edmr && edmr.Member == domainItem.Name)
                    {
                        edmr.Member = updatedDomainItem.Name;
                    }
                }
                // Every associated tag is passed to Update, including tags where no reference
                // matched.
                this.CurrentDocumentService.CurrentDocument.XbrlTags.Update(tag);
            }
            // One SaveChanges call commits all the tag updates together.
            this.CurrentDocumentService.CurrentDocument.XbrlTags.SaveChanges();
        }

        private static DomainMemberNode UpdateExtensionDomainUsingViewModelProperties(
            EditOrCreateExtensionSecondaryItemViewModel vm, DomainMemberNode baseDomain)
        {
            // The edit works on a clone, so the original node keeps its values.
            DomainMemberNode domain = baseDomain.Clone(true);
            domain.DisplayLabel = vm.Label;
            domain.Name = vm.Name;
            // The id is the name with its first colon replaced by an underscore; for example,
            // "ext:NewItem" becomes "ext_NewItem".
            domain.Id = vm.Name.ReplaceFirstOccurrence(":", "_");
            // The replacement starts unselected.
            domain.IsSelected = false;
            return domain;
        }
    }
}
