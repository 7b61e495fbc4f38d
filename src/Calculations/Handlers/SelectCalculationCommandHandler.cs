/*
 * Handles a request to select a calculation node. It finds the node in whichever hierarchy
 * repository is in use, opens the node's section and every node above it, and then raises an event
 * that carries the node. The node and its section are both looked up in that same repository, so a
 * node is never paired with a section from the other hierarchy.
 */
namespace Calculations.Handlers {
    using System.Collections.Generic;
    using Calculations.Contracts;
    using Calculations.Contracts.Commands;
    using Calculations.Contracts.Events;
    using Calculations.Contracts.Handlers;
    using Calculations.Contracts.Models;
    using Common.Events;
    using Common.Extensions;
    using Common.ServiceInfrastructure;
    using MoreLinq;
    using EnsureThat;

    internal sealed class SelectCalculationCommandHandler : ISelectCalculationCommandHandler {
        private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
        private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

        public SelectCalculationCommandHandler(
            ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
            IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository) {
            Ensure.That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository))
                  .IsNotNull();
            Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository))
                  .IsNotNull();

            _coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
            _extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
        }

        public void Execute(SelectCalculationCommand command) {
            // An extension hierarchy with even one section replaces the core hierarchy for this
            // lookup. The core repository is used only when the extension has no sections.
            var extensionHierarchyIsEmpty =
                _extensionCalculationHierarchyRepository.CalculationHierarchy.CalculationSections.IsEmpty();
            ICalculationHierarchyRepositoryBase repository =
                extensionHierarchyIsEmpty ? (ICalculationHierarchyRepositoryBase)_coreCalculationsHierarchyRepository : _extensionCalculationHierarchyRepository;

            CalculationNode calculationNode = repository.FindCalculationNodeById(command.CalculationNodeId);
            CalculationSection calculationSection = repository.FindCalculationSection(calculationNode.SectionId);

            // Expansion happens before the event is raised, so handlers of the event find the tree
            // already opened down to the node.
            ExpandTreeToCalculationNode(calculationSection, calculationNode);

            DomainEvents.Raise(new SelectCalculationNodeRequestedEvent(calculationNode));
        }

        private static void ExpandTreeToCalculationNode(
            CalculationSection section,
            CalculationNode calculationNode) {
            section.IsExpanded = true;

            // Expand all parents of the found calculation.
            IEnumerable<CalculationNode> ancestorsExcludingSelf = calculationNode.GetPath().SkipLast(1);

            // The selected node's own IsExpanded flag stays as it was; only the section and the
            // nodes above the node are opened.
            foreach (CalculationNode parentCalculationNode in ancestorsExcludingSelf) {
                parentCalculationNode.IsExpanded = true;
            }
        }
    }
}
