/*
 * Prism module that registers the formula linkbase validation services in the Unity container when
 * Initialize is called. Most services are type registrations, the rules repository is one shared
 * in-memory instance, and a factory delegate builds FactFilteringContext objects on demand through
 * the container.
 */
using System;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Prism.Modularity;
using Validation.FormulaLinkbase.Services;
using IContainer = Unity.IUnityContainer;
using IEventHandler = Common.Events.IHandles<Services.Contracts.Events.FormulaLinkbaseValidationsLoadedEvent>;

namespace Validation.FormulaLinkbase
{
    /// <summary>
    /// <see cref="IModule"/> for registering the formula linkbase validation services
    /// </summary>
    public class ValidationLinkbaseModule : IModule
    {
        private readonly IContainer _container;

        public ValidationLinkbaseModule(IContainer container)
        {
            // The container is required because every registration and the factory below depend on
            // it.
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container), "[NullGuard] container is null.");
            }

            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<IValidationRulesParser, ValidationRulesParser>();
            // Registered as an instance, so every resolver shares the same repository and the
            // rules it holds.
            _container.RegisterInstance<Repositories.IValidationRulesRepository>(
                new Repositories.InMemoryValidationRulesRepository());
            _container.RegisterType<IFactValuesService, FactValuesService>();
            _container.RegisterType<Contracts.IFormulaLinkbaseValidationService, FormulaLinkbaseValidationService>();
            _container.RegisterType<IDocumentAdapter, DocumentAdapter>();
            _container.RegisterInstance<Func<
                Models.Document,
                System.Collections.Generic.IReadOnlyCollection<Models.Parameters.ResolvedParameter>,
                Models.FactFilteringContext>>(CreateFactFilteringContext);
            // Event handlers are registered under names so several IHandles implementations can be
            // resolved together rather than replacing one another.
            _container.RegisterType<IEventHandler, UpdateRepositoryOnValidationSourceLoadedMonitor>(
                "UpdateRepositoryOnValidationSourceLoadedMonitor");
            _container
                .RegisterType<Common.Events.IHandles<global::Services.Contracts.Events.TableRulesExclusionListUpdatedEvent>,
                    TableRulesExclusionListUpdatedEventMonitor>(
                    nameof(TableRulesExclusionListUpdatedEventMonitor));
        }

        private Models.FactFilteringContext CreateFactFilteringContext(
            Models.Document document,
            System.Collections.Generic.IReadOnlyCollection<Models.Parameters.ResolvedParameter> parameters)
        {
            // The override names come from nameof on this method's parameters, "document" and
            // "parameters", and must match FactFilteringContext constructor parameter names; its
            // other constructor parameters are resolved from the container.
            return _container.Resolve<Models.FactFilteringContext>(
                new ParameterOverride(nameof(document), document),
                new ParameterOverride(nameof(parameters), parameters));
        }
    }
}
