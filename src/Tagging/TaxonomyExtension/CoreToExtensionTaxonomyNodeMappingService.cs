/*
 * Keeps an extension taxonomy tree in step with tagging by cloning core taxonomy nodes used for
 * tags into the selected extension section and pruning clones again once no tag uses them. Before
 * tagging, CanTagAccordingToCurrentlyTaggingControlState asks the user to confirm when a core
 * node's section does not fit the selected section, or when an extension node is reused in another
 * section. The taxonomy comes from the current document through the taxonomy finder, and the
 * target section comes from the tagging state service, so both must be set before these methods
 * run. Restoring and removing return early when no taxonomy is found or it does not support
 * extensions. Each clone is added to the taxonomy caches when it is created and dropped from them
 * when it is pruned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Common.Extensions;

using Data;
using Data.ExtensionTax;
using Data.Interfaces;

using EnsureThat;

using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;

using SuccincT.Options;

using TaxonomyData;

using Tagging.Contracts.TaxonomyExtension;

using Enums = Data.Enums;

namespace Tagging.TaxonomyExtension
{
    internal sealed class CoreToExtensionTaxonomyNodeMappingService : ICoreToExtensionTaxonomyNodeMappingService
    {
        /// <summary>
        /// The four collaborators are set once here and the service holds no other state, so each
        /// result reflects the current document and tagging selection at the moment of the call.
        /// </summary>
        private readonly IMessageService _messageService;
        private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;

        public CoreToExtensionTaxonomyNodeMappingService(IMessageService messageService, 
                                                         IDocumentTaxonomyFinder documentTaxonomyFinder, 
                                                         ICurrentDocumentService currentDocumentService,
                                                         ICurrentlyTaggingStateService currentlyTaggingStateService)
        {
            // A null dependency fails at construction rather than on first use.
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(documentTaxonomyFinder, nameof(documentTaxonomyFinder)).IsNotNull();
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            Ensure.That(currentlyTaggingStateService, nameof(currentlyTaggingStateService)).IsNotNull();

            _messageService = messageService;
            _documentTaxonomyFinder = documentTaxonomyFinder;
            _currentDocumentService = currentDocumentService;
            _currentlyTaggingStateService = currentlyTaggingStateService;
        }

        /// <summary>
        /// Returns false only when the user declines one of two warnings; because &amp;&amp;
        /// short-circuits, each dialog appears only if its own condition holds, so a fitting node
        /// tagged into its own section shows nothing.
        /// </summary>
        public bool CanTagAccordingToCurrentlyTaggingControlState(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode, Enums.TaggingOperation operation)
        {
            // A missing node has nothing to map, so tagging goes ahead without any prompt.
            if (taxonomyNode == null) return true;

            // This flag is true when the core node does not fit the selected section and the user
            // answered No.
            bool shouldStopAfterWarning = ! CanCoreNodeBeMappedToCurrentSection(taxonomy, taxonomyNode) && 
                                          ! ShouldContinueTagOperationAfterWarningMessage(taxonomyNode, operation);

            if (shouldStopAfterWarning) return false;

            // The second check compares against the selected section node itself, read fresh from
            // the tagging state.
            TaxonomyNode extensionSection = _currentlyTaggingStateService.SelectedSection;

            bool shouldStopAfterSecondWarning = IsAttemptToAddExtensionTaxonomyNodeToAnotherSection(taxonomy, extensionSection, taxonomyNode) && 
                                                ! ShouldAddExtensionTaxonomyNodeToAnotherSection(taxonomyNode);

            return ! shouldStopAfterSecondWarning;
        }

        /// <summary>
        /// True when no mapping is needed (no extension support, a null node or a node already in
        /// the extension tree); otherwise the private overload decides from the selected section's
        /// code.
        /// </summary>
        public bool CanCoreNodeBeMappedToCurrentSection(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode) =>
            ! IsMappingNecessary(taxonomy, taxonomyNode) ||
            CanCoreNodeBeMappedToCurrentSection(taxonomy, taxonomyNode, _currentlyTaggingStateService.SelectedSectionCode);

        /// <summary>
        /// Only an explicit Yes continues; any other dialog result cancels the operation.
        /// </summary>
        public bool ShouldContinueTagOperationAfterWarningMessage(TaxonomyNode taxonomyNode, Enums.TaggingOperation operation)
        {
            string message = GetCurrentlyTaggingWarningMessage(taxonomyNode, operation);

            return _messageService.ShowYesNoWarningQuestion(message, false) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Rebuilds clones for tags that already exist in the document: each tag's element name and
        /// section ids lead to a node, which is then mapped into the tag's extension section just
        /// as a fresh tag would be.
        /// </summary>
        public void RestoreTaxonomyNodesFromTags(IEnumerable<IXbrlTag> tags)
        {
            if (! _documentTaxonomyFinder.TryGetTaxonomy(_currentDocumentService.CurrentDocument).Match(out ApplicationTaxonomy taxonomy))
            {
                return;
            }

            if (! taxonomy.IsTaxonomyExtensionSupported)
            {
                return;
            }

            foreach (IXbrlTag tag in tags)
            {
                // First throws if no node with the element name lies in the named section, so each
                // tag must point at a node present in the taxonomy.
                TaxonomyNode coreTaxonomyNode = FindTaxonomyNodeByNameAndSectionId(taxonomy, tag);

                RestoreTaxonomyNodeInExtensionSection(coreTaxonomyNode, tag.ExtensionSectionNodeId);
            }
        }

        public void TryMapTaxonomyNode(TaxonomyNode taxonomyNode) => 
            TryMapTaxonomyNodeToSection(taxonomyNode, _currentlyTaggingStateService.SelectedSection);

        public void TryRemoveTaxonomyNodes(IReadOnlyCollection<IXbrlTag> tags)
        {
            void RemoveTaxonomyNodeWithParents(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode)
            {
                TaxonomyNode extensionPartSection = taxonomyNode.GetSectionNode();
                TaxonomyNode nodeToProcess = taxonomyNode;

                // Sections are matched by display label, not by reference, and a node whose parent
                // is the section is never removed, so the section's direct child that holds new
                // clones survives. Example: section S, container C, abstract A, element X.
                // Removing X detaches it from A; if A is now empty it is detached from C, and the
                // loop stops because C's parent is S.
                while (nodeToProcess.ParentNode.DisplayLabel != extensionPartSection.DisplayLabel)
                {
                    TaxonomyNode parentNode = nodeToProcess.ParentNode;

                    parentNode.Children.Remove(nodeToProcess);
                    taxonomy.RemoveTaxonomyNodeFromCaches(nodeToProcess);

                    nodeToProcess = parentNode;

                    // Stops as soon as the parent still has other children, so ancestors shared
                    // with other clones stay.
                    if (parentNode.Children.IsNotEmpty()) break;
                }
            }

            if (! tags.Any()) return;

            if (! _documentTaxonomyFinder.TryGetTaxonomy(_currentDocumentService.CurrentDocument).Match(out ApplicationTaxonomy taxonomy))
            {
                return;
            }

            if (! taxonomy.IsTaxonomyExtensionSupported)
            {
                return;
            }

            foreach (var tag in tags)
            {
                // An element name and extension section pair keeps its clone while any tag in the
                // current document still uses that pair; All over no tags is true, so a name with
                // no remaining tags counts as deleted.
                bool areAllTagsWithSameElementNameAndSectionIdDeleted = AreAllTagsWithSameElementNameAndSectionIdDeletedFromDocument(tag);

                // Tags from manually created nodes yield None here, so their nodes are never
                // removed by this method.
                if (areAllTagsWithSameElementNameAndSectionIdDeleted &&
                    TryFindExtensionTaxonomyNode(taxonomy, tag).Match(out TaxonomyNode extensionTaxonomyNode))
                {
                    RemoveTaxonomyNodeWithParents(taxonomy, extensionTaxonomyNode); 
                }
            }
        }

        /// <summary>
        /// Null-safe: a null taxonomy or node gives false, which callers treat as needing no
        /// mapping.
        /// </summary>
        private static bool IsMappingNecessary(ApplicationTaxonomy taxonomy, TaxonomyNode taxonomyNode) =>
            taxonomy?.IsTaxonomyExtensionSupported == true && taxonomyNode?.IsExtension == false;

        /// <summary>
        /// A core node whose section code is not among the extension taxonomy's core section codes
        /// fits any section; a listed one fits only when the selected section has a context that
        /// includes its section code.
        /// </summary>
        private static bool CanCoreNodeBeMappedToCurrentSection(ApplicationTaxonomy taxonomy, TaxonomyNode coreTaxonomyNode, string extensionSectionCode) =>
            ! taxonomy.ExtensionTaxonomy.CoreSectionCodes.Contains(coreTaxonomyNode.GetSectionCode()) ||
            taxonomy.ExtensionTaxonomy.TryFindSectionContext(extensionSectionCode).Match(out SectionContext sectionContext) &&
            sectionContext.CoreSectionCodes.Contains(coreTaxonomyNode.GetSectionCode());

        private string GetCurrentlyTaggingWarningMessage(TaxonomyNode taxonomyNode, Enums.TaggingOperation operation)
        {
            // AutoTag gets its own template; every other operation uses the currently-tagging view
            // template.
            string templateMessage = operation == Enums.TaggingOperation.AutoTag ? 
                                     Properties.Resources.AutoTaggingWrongRoleDetectedWaringMessage : 
                                     Properties.Resources.CurrentlyTaggingViewWrongRoleSelectedWaringMessage;

            return CreateMessageWithRoles(templateMessage, taxonomyNode);
        }

        /// <summary>
        /// Placeholder 0 receives the selected section's label and placeholder 1 the node's own
        /// section label.
        /// </summary>
        private string CreateMessageWithRoles(string warningMessageTemplate, TaxonomyNode taxonomyNode) =>
            string.Format(warningMessageTemplate, 
                          _currentlyTaggingStateService.SelectedSection.DisplayLabel, 
                          taxonomyNode?.GetSectionNode().DisplayLabel);

        private static bool IsAttemptToAddExtensionTaxonomyNodeToAnotherSection(ApplicationTaxonomy taxonomy, 
                                                                                TaxonomyNode extensionSection, 
                                                                                TaxonomyNode taxonomyNode)
        {
            // True for an extension node from a section other than the selected one, provided the
            // taxonomy reports its display label as unique in the selected section.
            return taxonomyNode.IsExtension && 
                   taxonomyNode.GetSectionCode() != extensionSection.GetSectionCode() &&
                   taxonomy.IsDisplayLabelUniqueInSection(extensionSection.Id, taxonomyNode.DisplayLabel);
        }

        private bool ShouldAddExtensionTaxonomyNodeToAnotherSection(TaxonomyNode taxonomyNode)
        {
            string message = CreateMessageWithRoles(Properties.Resources.AttemptToAddExtensionTaxonomyNodeToAnotherSectionWarningMessage, taxonomyNode);

            return _messageService.ShowYesNoWarningQuestion(message, false) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// A blank core section id marks a tag on an extension node, which is searched for in the
        /// extension tree by the tag's extension section id; otherwise the core node is searched
        /// for by the core section id.
        /// </summary>
        private static TaxonomyNode FindTaxonomyNodeByNameAndSectionId(ApplicationTaxonomy taxonomy, IXbrlTag tag) =>
            string.IsNullOrWhiteSpace(tag.CoreSectionNodeId) ?
            taxonomy.GetExtensionTaxonomyNodesByElementName(tag.ElementName).First(n => n.GetSectionNode().Id == tag.ExtensionSectionNodeId) :
            taxonomy.GetTaxonomyNodesByElementName(tag.ElementName).First(n => n.GetSectionNode().Id == tag.CoreSectionNodeId);

        /// <summary>
        /// First throws if the tag's extension section id is not among the tagging state's
        /// extension sections.
        /// </summary>
        private void RestoreTaxonomyNodeInExtensionSection(TaxonomyNode coreTaxonomyNode, string extensionSectionId) =>
            TryMapTaxonomyNodeToSection(coreTaxonomyNode, _currentlyTaggingStateService.ExtensionSections.First(n => n.Id == extensionSectionId));

        /// <summary>
        /// Nodes that need no mapping only get the extension-to-another-section copy; core nodes
        /// are cloned either flat under the section's first child or together with their abstract
        /// ancestors.
        /// </summary>
        private void TryMapTaxonomyNodeToSection(TaxonomyNode taxonomyNode, TaxonomyNode extensionSection)
        {
            ApplicationTaxonomy taxonomy = _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);

            if (! IsMappingNecessary(taxonomy, taxonomyNode))
            {
                AddExtensionTaxonomyNodeToAnotherSectionIfNeeded(taxonomy, extensionSection, taxonomyNode);

                return;
            }

            // New created nodes located in direct child of section in extension taxonomy tree
            TaxonomyNode extensionParentNode = taxonomy.GetExtensionSectionNodeByCode(extensionSection.GetSectionCode()).Children.First();

            // In the flat case an element name gets at most one clone under the container, so
            // tagging the same element again adds nothing.
            if (! ShouldAddCoreNodeWithAbstractParents(taxonomy, taxonomyNode, extensionSection.GetSectionCode()))
            {
                if (extensionParentNode.Children.Any(n => n.Name == taxonomyNode.Name)) return;

                AddTaxonomyNode(taxonomy, extensionParentNode, taxonomyNode);
            }
            else
            {
                /* We should add abstract nodes from core taxonomy node subtree before parent for this node
                 * because it is mapped to not main section
                 */
                Stack<TaxonomyNode> nodeSubTree = RemoveSectionAndFirstAbstractNodeFromSubTree(taxonomyNode.GetNodeSubTree());
                TaxonomyNode parentNode = extensionParentNode;

                while (nodeSubTree.IsNotEmpty())
                {
                    TaxonomyNode potentialNodeToAdd = nodeSubTree.Pop();

                    // A node found or added in the previous step becomes the next parent; after a
                    // skipped step the parent stays, so the next node attaches one level higher.
                    if (extensionParentNode != null) parentNode = extensionParentNode;

                    extensionParentNode = parentNode?.Children.FirstOrDefault(n => n.Name == potentialNodeToAdd.Name);

                    // A missing node is cloned only if it is abstract or is the tagged node itself
                    // (the stack is then empty). Example: stack A (abstract), B (not abstract), X
                    // with an empty container C gives A cloned under C, B skipped and X cloned
                    // under the clone of A.
                    if (extensionParentNode == null && (potentialNodeToAdd?.IsAbstract == true ||
                                                        !nodeSubTree.IsNotEmpty()))
                    {
                        extensionParentNode = AddTaxonomyNode(taxonomy, parentNode, potentialNodeToAdd);
                    }
                }
            }
        }

        /// <summary>
        /// Reuses an extension node in a different section by cloning it under the selected
        /// section's first child; the clone copies the original's CoreSectionCode instead of
        /// reading one from its new position.
        /// </summary>
        private static void AddExtensionTaxonomyNodeToAnotherSectionIfNeeded(ApplicationTaxonomy taxonomy, TaxonomyNode extensionSection, TaxonomyNode taxonomyNode)
        {
            if (!IsAttemptToAddExtensionTaxonomyNodeToAnotherSection(taxonomy, extensionSection, taxonomyNode))
            {
                return;
            }

            TaxonomyNode section = extensionSection.Children.First();
            TaxonomyNode cloneExtensionTaxonomyNode = taxonomyNode.Clone();

            cloneExtensionTaxonomyNode.CoreSectionCode = taxonomyNode.CoreSectionCode;
            cloneExtensionTaxonomyNode.ParentNode = section;
            section.Children.Add(cloneExtensionTaxonomyNode);

            taxonomy.AddTaxonomyNodeToCaches(cloneExtensionTaxonomyNode); 
        }

        /// <summary>
        /// True only for a node from a main core section that the selected section's context also
        /// lists; only such nodes get their abstract ancestors copied.
        /// </summary>
        private static bool ShouldAddCoreNodeWithAbstractParents(ApplicationTaxonomy taxonomy, TaxonomyNode coreTaxonomyNode, string extensionSectionCode) =>
            taxonomy.ExtensionTaxonomy.MainCoreSectionCodes.Contains(coreTaxonomyNode.GetSectionCode()) &&
            taxonomy.ExtensionTaxonomy.TryFindSectionContext(extensionSectionCode).Match(out SectionContext sectionContext) &&
            sectionContext.CoreSectionCodes.Contains(coreTaxonomyNode.GetSectionCode());

        /// <summary>
        /// Pops the top entry, then one more unless just one remains. Example: section, A1, A2, X
        /// leaves A2, X; section, X leaves X alone.
        /// </summary>
        private static Stack<TaxonomyNode> RemoveSectionAndFirstAbstractNodeFromSubTree(Stack<TaxonomyNode> nodeSubTree)
        {
            nodeSubTree.Pop();

            if (nodeSubTree.Count == 1) return nodeSubTree;

            nodeSubTree.Pop();
                
            return nodeSubTree;
        }

        /// <summary>
        /// The clone records the core node's section code and is linked in both directions before
        /// it is cached; the returned clone serves as the next parent in the subtree loop.
        /// </summary>
        private static TaxonomyNode AddTaxonomyNode(ApplicationTaxonomy taxonomy, TaxonomyNode extensionParentNode, TaxonomyNode coreTaxonomyNode)
        {
            TaxonomyNode clonedExtensionTaxonomyNode = coreTaxonomyNode.Clone();

            clonedExtensionTaxonomyNode.CoreSectionCode = coreTaxonomyNode.GetSectionCode();
            clonedExtensionTaxonomyNode.ParentNode = extensionParentNode;
            extensionParentNode.Children.Add(clonedExtensionTaxonomyNode);

            taxonomy.AddTaxonomyNodeToCaches(clonedExtensionTaxonomyNode);

            return clonedExtensionTaxonomyNode;
        }

        private bool AreAllTagsWithSameElementNameAndSectionIdDeletedFromDocument(IXbrlTag tag) =>
            GetTagsByElementName(tag.ElementName).All(t => t.ExtensionSectionNodeId != tag.ExtensionSectionNodeId);

        private IEnumerable<IXbrlTag> GetTagsByElementName(string factName) =>
            _currentDocumentService.CurrentDocument.XbrlTags.GetFactsByElementName(factName).OfType<IXbrlTag>();

        private static Option<TaxonomyNode> TryFindExtensionTaxonomyNode(ApplicationTaxonomy taxonomy, IXbrlTag tag) =>
            tag.IsFromManuallyCreatedNode ?
            Option<TaxonomyNode>.None() :
            taxonomy.GetExtensionTaxonomyNodesByElementName(tag.ElementName).TryFirst(tn => tn.GetSectionNode().Id == tag.ExtensionSectionNodeId);
    }
}
