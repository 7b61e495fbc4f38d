/*
 * Base dialog for the new-document wizards. The constructor resolves every registered IWizardPage
 * from the Unity container, announces that the wizard is initialised, and selects the first page.
 * Next and Previous move through Pages by index. On the last page, Next confirms instead, and
 * confirming is allowed only when that page reports no errors. Confirm and cancel each publish
 * IsWizardConfirmedEvent, with true or false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Extensions;
using EnsureThat;
using Common.Interaction;
using GalaSoft.MvvmLight.CommandWpf;
using Unity;
using Prism.Events;
using Services.Application.Contracts;
using Dialogs.NewDocumentWizard.Events;

namespace Dialogs.NewDocumentWizard.ViewModels
{
    public abstract class WizardBaseViewModel : ConfirmationDialogViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;

        internal WizardBaseViewModel(IUnityContainer unityContainer,
            IEventAggregator eventAggregator,
            IBusyService busyService)
        {
            Ensure.That(unityContainer, nameof(unityContainer)).IsNotNull();
            Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

            _eventAggregator = eventAggregator;

            // The busy state is looked up by this fixed key; cancelling decreases it.
            BusyState = busyService.GetBusyState("NewDocumentWizardBusyState");
            // Pages must be assigned before SelectedPage, because the SelectedPage setter reads
            // the first and last pages. If no IWizardPage is registered, First throws below.
            Pages = unityContainer.ResolveAll<IWizardPage>().ToList();
            _eventAggregator.GetEvent<WizardInitializedEvent>().Publish(true);

            SelectedPage = Pages.First();
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            GoToNextTabCommand = new RelayCommand(DoGoToNextTab,CanGoToNextTab);
            GoToPrevTabCommand = new RelayCommand(DoGoToPrevTab,CanGoToPrevTab);
        }

        public ICommand GoToNextTabCommand { get; private set; }

        public ICommand GoToPrevTabCommand { get; private set; }

        protected virtual bool CanGoToNextTab()
        {
            return SelectedPage != null && SelectedPage.CanGoToNextTab();
        }

        /// <summary>
        /// Next also acts as Finish. For example, with three pages and index 1 selected, Next moves
        /// to index 2 and sets IsLastPageSelected; the next Next runs ConfirmCommand.
        /// </summary>
        protected virtual void DoGoToNextTab()
        {
            if (IsLastPageSelected)
            {
                ConfirmCommand.Execute(null);
                return;
            }

            SelectedPage = Pages.ElementAt(Pages.IndexOf(SelectedPage) + 1);
        }

        /// <summary>
        /// False only while the first page is selected, which keeps the index in DoGoToPrevTab at 0
        /// or above.
        /// </summary>
        protected virtual bool CanGoToPrevTab()
        {
            return !Pages.First().Equals(SelectedPage);
        }

        protected virtual void DoGoToPrevTab()
        {
            SelectedPage = Pages.ElementAt(Pages.IndexOf(SelectedPage) - 1);
        }

        protected override bool CanConfirm()
        {
            // Confirmation is allowed only from the last page, and only while that page reports no
            // errors.
            return IsLastPageSelected && Pages.Last().CanGoToNextTab();
        }

        protected override void DoConfirm()
        {
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Publish(true);
            base.DoConfirm();
        }

        protected override void DoCancel()
        {
            _eventAggregator.GetEvent<IsWizardConfirmedEvent>().Publish(false);

            // Only the cancel path decreases the busy state here.
            BusyState.DecreaseBusiness();
            base.DoCancel();
        }

        public BusyState BusyState { get; }

        public List<IWizardPage> Pages { get; set; }

        private IWizardPage _selectedPage;

        public IWizardPage SelectedPage
        {
            get => _selectedPage;
            set
            {
                // Reassigning the same page does nothing, so no change notification is raised.
                if (value == _selectedPage) return;
                _selectedPage = value;
                OnPropertyChanged(nameof(SelectedPage));

                // With a single page, both flags become true.
                IsFirstPageSelected = Pages.First().Equals(value);
                IsLastPageSelected = Pages.Last().Equals(value);
            }
        }

        private bool _isFirstPageSelected;
        public bool IsFirstPageSelected
        {
            get => _isFirstPageSelected;
            set
            {
                if (value == _isFirstPageSelected) return;
                _isFirstPageSelected = value;
                OnPropertyChanged(nameof(IsFirstPageSelected));
            }
        }

        private bool _isLastPageSelected;
        public bool IsLastPageSelected
        {
            get => _isLastPageSelected;
            set
            {
                if (value == _isLastPageSelected) return;
                _isLastPageSelected = value;
                OnPropertyChanged(nameof(IsLastPageSelected));
            }
        }
    }
}
