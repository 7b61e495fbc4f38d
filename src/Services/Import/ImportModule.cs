/*
 * Prism module that, on Initialize, registers the segment content synchronization service and the
 * segment import service with the Unity container, so the import service and its synchronization
 * dependency can be resolved by interface.
 */
using EnsureThat;
using Unity;
using Prism.Modularity;
using Services.Import.Contracts;
using Services.Import.DocumentSegments;

namespace Services.Import
{
    public class ImportModule : IModule
    {
        private readonly IUnityContainer _container;

        public ImportModule(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<ISegmentContentSynchronizationService, SegmentContentSynchronizationService>();
            _container.RegisterType<IDocumentSegmentsImportService, DocumentSegmentsImportService>();
        }
    }
}
