/*
 * Builds the fixed set of document-level assembly processors once, when the factory is
 * constructed. The constructor resolves each processor interface from the Unity container and
 * stores the instances in registration order. GetDocumentAssemblyProcessors hands out that same
 * list read-only. A processor that resolves to null stops construction with an
 * InvalidOperationException naming the requested interface.
 */
using System;
using System.Collections.Generic;
using DocumentSegments.Services.DocumentAssembly.Processors.SegmentProcessors;
using Common.Extensions;
using EnsureThat;
using Unity;

namespace DocumentSegments.Services.DocumentAssembly.Processors
{
    internal sealed class DocumentAssemblyProcessorFactory : IDocumentAssemblyProcessorFactory
    {
        private readonly IUnityContainer _container;
        private readonly ICollection<IDocumentAssemblyProcessor> _processors = new List<IDocumentAssemblyProcessor>();

        public DocumentAssemblyProcessorFactory(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
            RegisterDocumentAssemblyProcessors();
        }

        /// <summary>
        /// The list yields processors in this order: sections, then styles, then document
        /// properties, then odd/even page headers and footers.
        /// </summary>
        private void RegisterDocumentAssemblyProcessors()
        {
            RegisterDocumentAssemblyProcessor(_container.Resolve<ISectionProcessor>());
            RegisterDocumentAssemblyProcessor(_container.Resolve<IStyleProcessor>());
            RegisterDocumentAssemblyProcessor(_container.Resolve<IDocumentPropertiesProcessor>());
            RegisterDocumentAssemblyProcessor(_container.Resolve<IOddEvenPageHeaderFooterProcessor>());
        }

        private void RegisterDocumentAssemblyProcessor<T>(T processor) where T : class, IDocumentAssemblyProcessor
        {
            // The empty parameter name is never shown, because the custom exception replaces the
            // default one and names the type instead.
            Ensure.That(processor, "").IsNotNull(t => t.Custom(p => new InvalidOperationException("Cannot resolve Document Assembly Processor: " + typeof(T).Name)));
            _processors.Add(processor);
        }

        public IReadOnlyCollection<IDocumentAssemblyProcessor> GetDocumentAssemblyProcessors()
        {
            return _processors.ToReadOnly();
        }
    }
}
