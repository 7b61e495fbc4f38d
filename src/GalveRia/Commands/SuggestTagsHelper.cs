/*
 * Searches the primary taxonomy pane for a given text. Blank text is ignored. Otherwise the method
 * closes the backstage, asks for focus on the concepts pane search box, then runs the search on
 * the UI thread and moves down into the result when navigation is possible.
 */
using System.Windows;
using System.Windows.Threading;
using Prism.Events;
using Common.Enums;
using Common.Events;

namespace GalveRia.Commands
{
    internal class SuggestTagsHelper : ISuggestTagsHelper
    {
        /********************************************************************
                Private Fields etc
        ********************************************************************/
        private readonly TaxonomyViewModel _taxonomyViewModel;
        private readonly ApplicationMenuViewModel _applicationMenuViewModel;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SuggestTagsHelper"/> class.
        /// </summary>
        public SuggestTagsHelper(
            TaxonomyViewModel taxonomyViewModel,
            ApplicationMenuViewModel applicationMenuViewModel)
        {
            _taxonomyViewModel = taxonomyViewModel;
            _applicationMenuViewModel = applicationMenuViewModel;
        }

        #endregion

        public void FindTextInPrimaryTagsPane(string text)
        {
            // Null, empty or whitespace-only text leaves the UI untouched.
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            // close backstage
            _applicationMenuViewModel.IsBackstageOpen = false;

            // Set focus to core taxonomy.
            DomainEvents.Raise(
                new FocusChangeRequestedEvent(
                    SetFocusTo.ConceptsPaneSearchBox)
            );

            // Invoke is synchronous at Send priority, so the search has finished by the time the
            // method returns.
            Application.Current.
                Dispatcher.
                Invoke(() =>
                {
                    // Show core taxonomy
                    _taxonomyViewModel.ShouldShowCoreTaxonomyHierarchy = true;

                    // set the search string on the core taxonomy.
                    _taxonomyViewModel.SearchText = text;

                    // Find the node with the corresponding name.
                    _taxonomyViewModel.SetSearchTextInTaxonomyViewer();

                    // Moves into the search result only if the taxonomy view model reports that
                    // downward navigation is possible.
                    if (_taxonomyViewModel.CanExecuteNavigateDownCommand(null))
                    {
                        _taxonomyViewModel.ExcecuteNavigateDownCommand(true);
                    }
                },
                    DispatcherPriority.Send);
        }
    }
}
