/*
 * Drives the configure-table dialog, which edits the axes of the hypercube tied to the selected
 * section and the domain members of each axis. OnInteractionRequested stores the taxonomy, binds
 * Axes to the hypercube's dimensions and selects the first axis. A change of axis reloads
 * AxisMembers and selects its first member, and a change of member copies that member's default
 * flag into IsDefault. Turning IsDefault on moves the axis default to the selected member. A weak
 * handler on the Axes collection selects the last axis whenever the collection changes, for
 * example after an add.
 */
using GalveRia.Commands.Contracts;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Extensions;
using Common.Interaction;
using Common.ViewModelInfrastructure;
using GalveRia.Commands.TaxonomyExtension.ConfigureTable;
using Data;
using Tagging.Contracts.TaxonomyExtension;
using TaxonomyData;
using TaxonomyData.Extensions;

namespace GalveRia.TaxonomyExtension.ConfigureTable
{
    internal sealed class ConfigureTableViewModel : NotificationDialogViewModelBase, IInteractionAware
    {
        private readonly ICurrentlyTaggingStateService _currentlyTaggingStateService;
        private readonly IDefinitionNodeManagingService _definitionNodeRemovingService;
        
        private bool _isDefault;
        private IDimensionNode _selectedAxis;
        /// <summary>
        /// Null until OnInteractionRequested runs; the HypercubeNode property and ExecuteRemoveAxis
        /// dereference it.
        /// </summary>
        private ApplicationTaxonomy _taxonomy;
        private IDomainMemberNode _selectedMember;
        /// <summary>
        /// Starts as an empty collection so that the constructor has a source to attach the weak
        /// CollectionChanged handler to.
        /// </summary>
        private ObservableCollection<IDimensionNode> _axes = new ObservableCollection<IDimensionNode>();
        private ObservableCollection<IDomainMemberNode> _axisMembers = new ObservableCollection<IDomainMemberNode>();

        public ConfigureTableViewModel(
            ICurrentlyTaggingStateService currentlyTaggingStateService,
            IRenameDefinitionNodeCommand renameDefinitionNodeCommand,
            IDefinitionNodeManagingService definitionNodeRemovingService,
            IAddDomainMemberCommand addDomainMemberCommand,
            IAddAxisCommand addAxisCommand)
        {
            _currentlyTaggingStateService = currentlyTaggingStateService;
            _definitionNodeRemovingService = definitionNodeRemovingService;
            
            RenameDefinitionNodeCommand = renameDefinitionNodeCommand;
            AddDomainMemberCommand = addDomainMemberCommand;
            AddAxisCommand = addAxisCommand;
            
            // Being a weak subscription, it does not keep this view model alive through the
            // collection; OnInteractionRequested moves it to each new Axes collection.
            WeakEventManager<ObservableCollection<IDimensionNode>, NotifyCollectionChangedEventArgs>.AddHandler(Axes, "CollectionChanged", UpdateSelectedAxis);

            AddDomainMemberAndSetFocusCommand = new DelegateCommand(DoAddDomainMemberAndSetFocus, CanAddDomainMemberAndSetFocus);
            RemoveAxisCommand = new DelegateCommand(ExecuteRemoveAxis, CanExecuteRemoveAxis);
            RemoveDomainCommand = new DelegateCommand(ExecuteRemoveDomain, CanExecuteRemoveDomain);
        }

        private bool CanAddDomainMemberAndSetFocus(object parameter)
        {
            return SelectedAxis != null;
        }

        private void DoAddDomainMemberAndSetFocus(object parameter)
        {
            // The new member goes under the selected member, or under the axis when no member is
            // selected.
            AddDomainMemberCommand.Execute(SelectedParentForDomainMemberNodeAdding);
            // Expand all
            AxisMembers?.First()?.ExpandAll();
            // With no prior selection, the first domain is selected; otherwise the selection moves
            // to the last child of the member that was selected.
            SelectedMember = SelectedMember == null ? AxisMembers?.FirstOrDefault() : SelectedMember.Children?.LastOrDefault();
        }

        private void UpdateSelectedAxis(object _, System.Collections.Specialized.NotifyCollectionChangedEventArgs __)
        {
            // Any change to the collection, whether add, remove or reset, selects its last axis,
            // or null when it is empty.
            SelectedAxis = Axes.LastOrDefault();
        }

        public ICommand AddDomainMemberAndSetFocusCommand { get; }

        public ICommand RemoveAxisCommand { get; }

        public ICommand RemoveDomainCommand { get; }

        public IRenameDefinitionNodeCommand RenameDefinitionNodeCommand { get; }

        public IAddDomainMemberCommand AddDomainMemberCommand { get; }

        public IAddAxisCommand AddAxisCommand { get; }

        public IDimensionNode SelectedAxis
        {
            get { return _selectedAxis; }
            set
            {
                // When SetValue reports no change, the member reload and notifications are
                // skipped.
                if (!SetValue(ref _selectedAxis, value))
                {
                    return;
                }
                
                AxisMembers = SelectedAxis?.Domains;
                SelectedMember = AxisMembers?.FirstOrDefault();

                OnPropertyChanged(nameof(SelectedParentForDomainMemberNodeAdding));
                OnPropertyChanged(nameof(IsDefaultEnabled));
            }
        }

        /// <summary>
        /// Looked up again on each read from the current section's id; it is null when that section
        /// has no hypercube.
        /// </summary>
        public HypercubeNode HypercubeNode => _taxonomy.TryGetSectionHypercube(_currentlyTaggingStateService.SelectedSection.Id).Match(out HypercubeNode hypercubeNode) ? hypercubeNode : null;

        public IDomainMemberNode SelectedMember
        {
            get { return _selectedMember; }
            set
            {
                // Clearing the selection to null stops here, so IsDefault keeps the previous
                // member's value.
                if (!SetValue(ref _selectedMember, value) || _selectedMember == null)
                {
                    return;
                }

                // If the member is already the default, setting true here runs OnIsDefaultChanged,
                // which clears the other domains and marks this member again.
                IsDefault = _selectedMember.IsDefault;

                OnPropertyChanged(nameof(SelectedParentForDomainMemberNodeAdding));
                OnPropertyChanged(nameof(IsDefaultEnabled));
            }
        }
        
        public DefinitionNode SelectedParentForDomainMemberNodeAdding => SelectedMember != null ? (DefinitionNode)SelectedMember : (DefinitionNode)SelectedAxis;

        public ObservableCollection<IDimensionNode> Axes
        {
            get { return _axes; }
            set { SetValue(ref _axes, value); }
        }

        public ObservableCollection<IDomainMemberNode> AxisMembers
        {
            get { return _axisMembers; }
            set { SetValue(ref _axisMembers, value); }
        }

        /// <summary>
        /// Only extension axes with a selected member that is not yet the default allow the flag;
        /// once set, it cannot be turned off from here.
        /// </summary>
        public bool IsDefaultEnabled => SelectedAxis?.IsExtension == true && SelectedMember != null && !IsDefault;

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                if (!SetValue(ref _isDefault, value))
                {
                    return;
                }

                OnIsDefaultChanged();

                OnPropertyChanged(nameof(IsDefaultEnabled));
            }
        }
        
        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Other parameter types are ignored. When the section has no hypercube, only the
            // taxonomy is stored and the previous axes stay.
            if (!(interactionParams is ConfigureTableInteractionParams configureTableInteractionParams))
            {
                return;
            }
            
            _taxonomy = configureTableInteractionParams.Taxonomy;
            if (!_taxonomy.TryGetSectionHypercube(_currentlyTaggingStateService.SelectedSection.Id).Match(out HypercubeNode hypercubeNode))
            {
                return;
            }
            // The handler is detached before Axes is replaced, so later changes to the old
            // collection no longer move the selection.
            WeakEventManager<ObservableCollection<IDimensionNode>, NotifyCollectionChangedEventArgs>.RemoveHandler(Axes, "CollectionChanged", UpdateSelectedAxis);
            Axes = hypercubeNode.Dimensions;
            WeakEventManager<ObservableCollection<IDimensionNode>, NotifyCollectionChangedEventArgs>.AddHandler(Axes, "CollectionChanged", UpdateSelectedAxis);
            // Assigning a new collection raises no CollectionChanged, so the first axis is
            // selected here.
            SelectedAxis = Axes.FirstOrDefault();
        }

        private void OnIsDefaultChanged()
        {
            // Only switching the flag on acts; switching it off leaves the members as they are.
            if (!IsDefault)
            {
                return;
            }

            // Every domain of the axis loses its default and selected marks, so at most the
            // selected member holds them afterwards.
            var domains = SelectedAxis.GetAllDimensionDomains();
            foreach (var domain in domains)
            {
                domain.IsDefault = false;
                domain.IsSelected = false;
            }

            // The cast below requires SelectedAxis to be a DimensionNode; it records the selected
            // member's Id as that axis's default.
            SelectedMember.IsDefault = true;
            SelectedMember.IsSelected = true;
            ((DimensionNode)SelectedAxis).DimensionDefaultMemberId = SelectedMember.Id;
        }

        private void ExecuteRemoveAxis(object parameter)
        {
            // The removal result is not checked; the list is read again from the hypercube and its
            // first axis is selected.
            _definitionNodeRemovingService.TryRemoveDimensionNode(SelectedAxis);
            Axes = HypercubeNode.Dimensions;
            SelectedAxis = Axes.FirstOrDefault();
        }

        private bool CanExecuteRemoveAxis(object parameter)
        {
            return SelectedAxis != null;
        }

        private void ExecuteRemoveDomain(object parameter)
        {
            // A member that is not a DomainMemberNode is passed as null; afterwards the members
            // are reloaded and the first one is selected.
            _definitionNodeRemovingService.TryRemoveDomainMemberNode(SelectedMember as DomainMemberNode);
            AxisMembers = SelectedAxis?.Domains;
            SelectedMember = AxisMembers?.FirstOrDefault();
        }

        private bool CanExecuteRemoveDomain(object parameter)
        {
            // Only extension members whose subtree holds no default can be removed; for example, a
            // member with a default grandchild stays.
            return SelectedMember?.IsExtension == true && !IsChildOrSelfDefault(SelectedMember);
        }

        private static bool IsChildOrSelfDefault(IDomainMemberNode member)
        {
            // Searches depth-first and returns true at the first default met.
            return member.IsDefault || member.Children.Any(IsChildOrSelfDefault);
        }
    }
}
