/*
 * Base state and behaviour for every segment and folder dialog: name with validation, hidden
 * flags, parent container, tag container, and a list of suppression rules loaded on demand. The
 * constructor checks and stores the injected services, which subclasses use to build and run
 * hierarchy commands. Loading rules fills the private collection behind the read-only
 * SuppressionRules view and then raises SuppressionRulesLoaded, which the edit dialogs use to
 * select the item's current rule. Confirmation applies pending tag changes before the confirmation
 * base class finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common.Commands;
using Common.Extensions;
using Common.Events;
using Common.Extensions;
using Common.Interaction;
using Data.DocumentSegments;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Converters;
using DocumentSegments.Repositories;
using DocumentSegments.Services;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using FluentValidation;
using EnsureThat;
using Services.Presentation.Contracts;

namespace DocumentSegments.ViewModels
{
    internal abstract class EditOrCreateNewSegmentItemDialogViewModelBase : ConfirmationDialogViewModelBase, IEditOrCreateNewSegmentItemDialogViewModel
    {
        private readonly ObservableCollection<SuppressionRuleViewModel> _suppressionRules = new ObservableCollection<SuppressionRuleViewModel>();
        private SuppressionRuleViewModel _suppressionRule;
        private string _name;
        private bool _isHidden;
        private bool _shouldBeIncludedInHiddenSection;

        protected readonly IRaSegmentHierarchyService SegmentHierarchyService;
        protected readonly IRaCurrentDocumentService RaCurrentDocumentService;
        protected readonly IRaSegmentItemConverter SegmentItemConverter;
        protected readonly ISuppressionRuleRepository SuppressionRuleRepository;

        private readonly IApplicationModeState _applicationModeState;
        
        public event EventHandler SuppressionRulesLoaded;

        /// <summary>
        /// Each dialog starts with a fresh Guid; edit dialogs overwrite it with the existing item's
        /// Id, and the create folder dialog uses it to find the item it added.
        /// </summary>
        public Guid Id { get; protected set; } = Guid.NewGuid();
        
        public abstract bool IsEditingMode { get; }

        protected EditOrCreateNewSegmentItemDialogViewModelBase(
            SegmentItemTagContainerViewModel segmentItemTagContainer, 
            IRaSegmentHierarchyService segmentHierarchyService, 
            IRaCurrentDocumentService raCurrentDocumentService, 
            IRaSegmentItemConverter segmentItemConverter, 
            ISuppressionRuleRepository suppressionRuleRepository, 
            IDocumentEditorState documentEditorState, 
            IRaSegmentItemContainerViewModel parent, 
            IApplicationModeState applicationModeState)
        {
            // Every one of the eight arguments is checked for null before anything is stored.
            Ensure.That(segmentItemTagContainer, nameof(segmentItemTagContainer)).IsNotNull();
            Ensure.That(segmentHierarchyService, nameof(segmentHierarchyService)).IsNotNull();
            Ensure.That(raCurrentDocumentService, nameof(raCurrentDocumentService)).IsNotNull();
            Ensure.That(segmentItemConverter, nameof(segmentItemConverter)).IsNotNull();
            Ensure.That(suppressionRuleRepository, nameof(suppressionRuleRepository)).IsNotNull();
            Ensure.That(documentEditorState, nameof(documentEditorState)).IsNotNull();
            Ensure.That(parent, nameof(parent)).IsNotNull();
            Ensure.That(applicationModeState, nameof(applicationModeState)).IsNotNull();

            SegmentItemTagContainer = segmentItemTagContainer;
            SegmentHierarchyService = segmentHierarchyService;
            RaCurrentDocumentService = raCurrentDocumentService;
            SegmentItemConverter = segmentItemConverter;
            SuppressionRuleRepository = suppressionRuleRepository;
            DocumentEditorState = documentEditorState;
            Parent = parent;

            _applicationModeState = applicationModeState;

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            LoadSuppressionRulesCommand = new AsyncRelayCommand(DoLoadSuppressionRules);
        }

        /// <summary>
        /// The create folder dialog calls this from its constructor; it asks the hierarchy service
        /// for a suggested name given the current document, Parent.Id and the subclass's item type,
        /// and assigning Name also starts validation.
        /// </summary>
        protected void InitializeDefaultName()
        {            
            Name = SegmentHierarchyService.Execute(new SuggestDefaultNameQuery(
                RaCurrentDocumentService.CurrentDocument.Id, Parent.Id, GetSegmentItemType()));
        }

        protected override async Task DoConfirmAsync()
        {
            // Subclasses persist their changes first and call this last, so tags are applied only
            // after the hierarchy command has run.
            SegmentItemTagContainer.ApplyChanges();
            
            await base.DoConfirmAsync();                        
        }

        #region IEditOrCreateNewSegmentDialogViewModel
        public IAsyncCommand LoadSuppressionRulesCommand { get; private set; }

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                if (!SetValue(ref _isHidden, value))
                {
                    return;
                }

                // Clearing the hidden flag also clears inclusion in the hidden section; setting it
                // to true leaves that option as it was.
                if (!_isHidden)
                {
                    ShouldBeIncludedInHiddenSection = false;
                }
            }
        }

        public bool ShouldBeIncludedInHiddenSection
        {
            get => _shouldBeIncludedInHiddenSection;
            set => SetValue(ref _shouldBeIncludedInHiddenSection, value);
        }

        public IRaSegmentItemContainerViewModel Parent { get; }
        
        public SegmentItemTagContainerViewModel SegmentItemTagContainer { get; }

        /// <summary>
        /// Each read wraps the same backing collection, so rules added by DoLoadSuppressionRules
        /// show through any wrapper already bound.
        /// </summary>
        public ReadOnlyObservableCollection<SuppressionRuleViewModel> SuppressionRules => new ReadOnlyObservableCollection<SuppressionRuleViewModel>(_suppressionRules);
        #endregion

        #region IEditOrCreateNewSegmentItemDialogViewModel
        public string Name
        {
            get => _name;
            set
            {
                // String == is an ordinal comparison, so a change of case alone counts as a change
                // and is validated.
                if (_name == value)
                {
                    return;
                }

                _name = value;

                OnPropertyChanged(nameof(Name));

                // Validation is started without awaiting, so errors for Name may arrive after the
                // setter returns.
                ValidateAsync(nameof(Name));                
            }
        }

        public SuppressionRuleViewModel SuppressionRule
        {
            get => _suppressionRule;
            set
            {
                // Compared by reference, so a different rule object with the same Id still counts
                // as a change.
                if (ReferenceEquals(_suppressionRule, value))
                {
                    return;
                }

                _suppressionRule = value;
                OnPropertyChanged(nameof(SuppressionRule));
            }
        }
        #endregion

        /// <summary>
        /// A new validator is built on each call, passing it the hierarchy service and the
        /// current-document service.
        /// </summary>
        protected override IValidator GetValidator() => new Validators.EditOrCreateNewSegmentItemDialogViewModelBaseValidator(SegmentHierarchyService, RaCurrentDocumentService);

        protected abstract SegmentItemType GetSegmentItemType();

        public IDocumentEditorState DocumentEditorState { get; }

        public ApplicationMode ApplicationModeState => _applicationModeState.ApplicationMode;

        /// <summary>
        /// Runs synchronously although it is wrapped in an AsyncRelayCommand; the list is cleared
        /// before the try, so if the repository or converter throws, the list stays empty,
        /// SuppressionRulesLoaded is not raised and IsBusy is still reset.
        /// </summary>
        private void DoLoadSuppressionRules()
        {
            IsBusy = true;

            _suppressionRules.Clear();
            try
            {
                _suppressionRules.AddRange(SuppressionRuleRepository.GetSuppressionRules().Select(SegmentItemConverter.ToViewModel));

                OnSuppressionRulesLoaded();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void OnSuppressionRulesLoaded() => SuppressionRulesLoaded?.Invoke(this, EventArgs.Empty);
    }
}
