/*
 * Keeps the UI resource dictionaries of the data adaptors that support multi-configuration for the
 * current document. The set is rebuilt whenever a CurrentDocumentChangedEvent is handled. After a
 * successful rebuild, DataAdaptorResourceDictionariesLoadedEvent is raised so listeners can
 * re-read ResourceDictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Events;
using GalveRia.DataAdaptorConfiguration.Events;
using Data;
using EnsureThat;
using Data.Events;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Data;

namespace GalveRia.DataAdaptorConfiguration
{
    sealed class DataAdaptorResourceDictionariesContainer : IDataAdaptorResourceDictionariesContainer,
        IHandles<CurrentDocumentChangedEvent>
    {
        readonly IDataService _dataService;
        readonly ICurrentDocumentService _currentDocumentService;
        readonly ICollection<ResourceDictionary> _resourceDictionaries = new List<ResourceDictionary>();

        public void Handle(CurrentDocumentChangedEvent @event)
        {
          LoadDataAdaptorResourceDictionaries(@event.Document);
        }

        public DataAdaptorResourceDictionariesContainer(IDataService dataService, ICurrentDocumentService currentDocumentService)
        {
            Ensure.That(dataService, "dataService").IsNotNull();
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();

            _dataService = dataService;
            _currentDocumentService = currentDocumentService;
        }

        public IEnumerable<ResourceDictionary> ResourceDictionaries => _resourceDictionaries;

        private void LoadDataAdaptorResourceDictionaries(IRatDocument document)
        {
            // Cleared first, so a null document leaves the collection empty and raises no loaded
            // event.
            _resourceDictionaries.Clear();

            if (document == null)
            {
                return;
            }
            
            var adaptors = _dataService.GetAvailableAdaptors(document).Where(da => da.SupportsMultiConfiguration);
            foreach (var dataAdaptor in adaptors)
            {
                // Adaptors with no dictionary URI contribute nothing.
                if (!string.IsNullOrEmpty(dataAdaptor.UserInterfaceDictionaryUri))
                {
                    var resourceDictionary =
                        Application.LoadComponent(new System.Uri(dataAdaptor.UserInterfaceDictionaryUri, System.UriKind.Relative))
                            as ResourceDictionary;
                    _resourceDictionaries.Add(resourceDictionary);
                }
            }
            // Raised only after every dictionary has loaded. An exception from LoadComponent
            // propagates out, and the event is not raised.
            DomainEvents.Raise(new DataAdaptorResourceDictionariesLoadedEvent());
        }
    }
}
