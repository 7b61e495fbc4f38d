/*
 * Resolves the document assembly postprocessors from the Unity container once, in the constructor.
 * It keeps them in a fixed order and hands the same instances out read-only on every request.
 * Callers are expected to run them in that list order.
 */
using System.Collections.Generic;
using EnsureThat;
using Unity;

namespace DocumentSegments.Services.DocumentAssembly.Postprocessors
{
    internal sealed class DocumentAssemblyPostprocessorFactory : IDocumentAssemblyPostprocessorFactory
    {
        private readonly IUnityContainer _container;
        private readonly List<IDocumentAssemblyPostprocessor> _postprocessors = new List<IDocumentAssemblyPostprocessor>();

        public DocumentAssemblyPostprocessorFactory(IUnityContainer container)
        {
            Ensure.That(container, nameof(container)).IsNotNull();
            _container = container;
            RegisterPostprocessors();
        }

        private void RegisterPostprocessors()
        {
            // The registration order here is the execution order: revisions accepted, content
            // suppressed, tags updated, fields updated, annotation ranges removed.
            RegisterPostprocessor(_container.Resolve<IRevisionsAcceptancePostprocessor>());
            RegisterPostprocessor(_container.Resolve<IContentSuppressionPostprocessor>());
            RegisterPostprocessor(_container.Resolve<ITagsUpdatePostprocessor>());
            RegisterPostprocessor(_container.Resolve<IDocumentFieldsUpdatePostprocessor>());
            RegisterPostprocessor(_container.Resolve<IDataTagAnnotationRangesRemovePostprocessor>());
        }

        public IReadOnlyCollection<IDocumentAssemblyPostprocessor> GetDocumentAssemblyPostprocessors()
        {
            // AsReadOnly returns a wrapper over the internal list rather than a copy.
            return _postprocessors.AsReadOnly();
        }

        private void RegisterPostprocessor<T>(T postprocessor)
            where T : class, IDocumentAssemblyPostprocessor
        {
            // A null resolution is turned into an InvalidOperationException naming the
            // postprocessor interface, so the factory fails at construction.
            Ensure.That(postprocessor).IsNotNull(t => t.Custom(p => new System.InvalidOperationException($"Cannot resolve Document Assembly Postprocessor: {typeof(T).Name}")));
            _postprocessors.Add(postprocessor);
        }
    }
}
