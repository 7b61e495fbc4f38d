/*
 * Drives the calculation hierarchy pane by reacting to aggregated events. A document change clears
 * the tree and hides the pane. A constructed hierarchy clears the tree, adds the new root, and
 * derives the hidden, read-only and pinned flags from the taxonomy. A selection request sets the
 * selected node, which re-raises the rollup-type properties that bindings and the commit-edit
 * behavior depend on. Copy, expand and collapse commands act on the current selection or on the
 * root.
 */
namespace GalveRia.CalculationHierarchyPane
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Calculations.Contracts.Events;
    using Calculations.Contracts.Models;

    using Common.Events;
    using Common.ViewModelInfrastructure;

    using Data.Events;
    using Data.Extensions;

    using EnsureThat;

    using Interfaces;

    using TaxonomyData.Enums;

    internal sealed class CalculationHierarchyViewModel : ViewModel, 
        IHandles<CurrentDocumentChangingEvent>, 
        IHandles<CalculationHierarchyConstructedEvent>, 
        IHandles<SelectCalculationNodeRequestedEvent>
    {
        private readonly ITaxonomyViewModel _taxonomyViewModel;

        /// <summary>
        /// Starts hidden until a constructed hierarchy says otherwise.
        /// </summary>
        private bool _shouldHideCalculationHierarchyPane = true;
        private bool _shouldPinCalculationHierarchyPane;
        private TreeNodeViewModel _calculationHierarchySelectedNode;

        /// <summary>
        /// Every construct event clears the tree before adding, which keeps a single root;
        /// DoCollapseAll relies on that through Single.
        /// </summary>
        public ObservableCollection<CalculationHierarchy> CalculationHierarchyTree { get; } = new ObservableCollection<CalculationHierarchy>();

        public CalculationHierarchyViewModel(ITaxonomyViewModel taxonomyViewModel)
        {
            Ensure.That(taxonomyViewModel, nameof(taxonomyViewModel)).IsNotNull();

            _taxonomyViewModel = taxonomyViewModel;

            CopyTagIdCommand = new DelegateCommand(DoCopyTagId, CanCopyTagId);
            ExpandAllFromHereCommand = new DelegateCommand(DoExpandAllFromHere, CanChangeExpansionStateFromHere);
            CollapseAllFromHereCommand = new DelegateCommand(DoCollapseAllFromHere, CanChangeExpansionStateFromHere);
            CollapseAllCommand = new DelegateCommand(DoCollapseAll, CanCollapseAll);
        }

        public bool ShouldHideCalculationHierarchyPane
        {
            get => _shouldHideCalculationHierarchyPane;
            set => SetValue(ref _shouldHideCalculationHierarchyPane, value, nameof(ShouldHideCalculationHierarchyPane));
        }

        public bool ShouldPinCalculationHierarchyPane
        {
            get => _shouldPinCalculationHierarchyPane;
            set => SetValue(ref _shouldPinCalculationHierarchyPane, value, nameof(ShouldPinCalculationHierarchyPane));
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Rollup type is editable only in an editable pane, for a selected CalculationNode that
        /// has a ParentNode.
        /// </summary>
        public bool IsRollupTypeEditable
        {
            get
            {
                return
                    !IsReadOnly
                    && CalculationHierarchySelectedNode is CalculationNode selectedNode
                    && selectedNode.ParentNode != null;
            }
        }

        /// <summary>
        /// Any selection that is not a node reports NotApplicable, and writes to it are ignored. A
        /// write to a node stores the value on the node and then notifies.
        /// </summary>
        public RollupType SelectedRollupType
        {
            get => CalculationHierarchySelectedNode is CalculationNode selectedNode ? selectedNode.RollupType : RollupType.NotApplicable;
            set
            {
                if (!(CalculationHierarchySelectedNode is CalculationNode selectedNode)) return;

                selectedNode.RollupType = value;
                OnPropertyChanged(nameof(SelectedRollupType));
            }
        }

        public TreeNodeViewModel CalculationHierarchySelectedNode
        {
            get => _calculationHierarchySelectedNode;
            set
            {
                // When SetValue reports no change, the refresh is skipped.
                if (!SetValue(ref _calculationHierarchySelectedNode, value, nameof(CalculationHierarchySelectedNode))) return;

                RefreshSelectedRollupTypeRelatedProperties();
            }
        }

        public ICommand CopyTagIdCommand { get; }
        public ICommand ExpandAllFromHereCommand { get; }
        public ICommand CollapseAllFromHereCommand { get; }
        public ICommand CollapseAllCommand { get; }

        /// <summary>
        /// Both properties derive from the selected node's state, so they must be re-raised
        /// whenever that node or its data changes, not just when its own setter runs.
        /// </summary>
        public void RefreshSelectedRollupTypeRelatedProperties()
        {
            OnPropertyChanged(nameof(IsRollupTypeEditable));
            OnPropertyChanged(nameof(SelectedRollupType));
        }

        public void Handle(CurrentDocumentChangingEvent evt)
        {
            ResetCalculationHierarchyPaneProperties();
        }

        public void Handle(CalculationHierarchyConstructedEvent @event)
        {
            // Clearing before adding keeps the tree at one root even if no document-changing event
            // came first.
            ResetCalculationHierarchyPaneProperties();
            CalculationHierarchyTree.Add(@event.CalculationHierarchy);
            SetCalculationHierarchyPaneProperties(@event.DoesTaxonomyContainCalculations);
        }
        public void Handle(SelectCalculationNodeRequestedEvent @event)
        {
            CalculationHierarchySelectedNode = @event.CalculationNode;
        }

        private void DoCopyTagId(object parameter)
        {
            if (!(CalculationHierarchySelectedNode is CalculationNode calculationNode)) return;

            Clipboard.SetText(calculationNode.Value);
        }

        private bool CanCopyTagId(object parameter)
        {
            return CalculationHierarchySelectedNode is CalculationNode;
        }

        /// <summary>
        /// Selection is assumed non-null; CanChangeExpansionStateFromHere guards this and the
        /// collapse-from-here command.
        /// </summary>
        private void DoExpandAllFromHere(object parameter)
        {
            CalculationHierarchySelectedNode.ExpandAll();
        }

        private bool CanChangeExpansionStateFromHere(object parameter)
        {
            return CalculationHierarchySelectedNode != null;
        }

        private void DoCollapseAllFromHere(object parameter)
        {
            CalculationHierarchySelectedNode.CollapseAll();
        }

        private void DoCollapseAll(object parameter)
        {
            // Single throws on an empty tree; CanCollapseAll disables the command in that case.
            CalculationHierarchyTree.Single().CollapseAll();
        }

        private bool CanCollapseAll(object parameter)
        {
            return CalculationHierarchyTree.Any();
        }

        private void ResetCalculationHierarchyPaneProperties()
        {
            ShouldHideCalculationHierarchyPane = true;
            CalculationHierarchyTree.Clear();
        }

        /// <summary>
        /// Without calculations and without extension support the pane is hidden and the remaining
        /// flags keep their previous values. With calculations but no support it is shown read-only
        /// and unpinned. With support it is shown editable and pinned whether or not there are
        /// calculations.
        /// </summary>
        private void SetCalculationHierarchyPaneProperties(bool doesTaxonomyContainCalculations)
        {
            var isTaxonomyExtensionSupported = _taxonomyViewModel.IsTaxonomyExtensionSupported;
            ShouldHideCalculationHierarchyPane = !doesTaxonomyContainCalculations && !isTaxonomyExtensionSupported;
            if (ShouldHideCalculationHierarchyPane) return;

            IsReadOnly = !isTaxonomyExtensionSupported;
            // IsReadOnly is an auto property, so its change notification is raised by hand.
            OnPropertyChanged(nameof(IsReadOnly));
            ShouldPinCalculationHierarchyPane = isTaxonomyExtensionSupported;
        }
    }
}
