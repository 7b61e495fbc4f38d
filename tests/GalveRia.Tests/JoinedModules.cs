using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Common.Logging;
using Data;
using DocumentSegments;
using FixedFormatTables;
using Prism.Events;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;
using Services;
using Services.Application;
using Services.Application.Contracts;
using Services.Import;
using Services.Serialization;
using Unity;
using Unity.Lifetime;
using Validation;
using Xunit;

namespace GalveRia.Tests
{
    /// <summary>
    /// The container as the Bootstrapper fills it: its own registrations, then the modules in the
    /// catalog's dependency order. Under Mono a module stops at its first registration that needs
    /// WPF (a view, a dialog trigger, the editor control, a class whose members name WPF types);
    /// what it registered before stays.
    /// </summary>
    internal static class JoinedModules
    {
        public static IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new Log4NetLogger());
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IBusyService, BusyService>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<global::Common.IContext>(new WpfContext());
            return container;
        }

        /// <summary>ServicesModule and the modules it depends on.</summary>
        public static IUnityContainer CreateWithServices()
        {
            var container = CreateContainer();
            Initialize(new DataModule(container));
            Initialize(new ServicesApplicationModule(container));
            Initialize(new ImportModule(container));
            Initialize(new SerializationModule(container));
            Initialize(new ValidationModule(container));
            Initialize(new FixedFormatTablesModule(container));
            Initialize(new ServicesModule(container));
            return container;
        }

        /// <summary>
        /// DocumentSegmentsModule, whose region manager serves only its views, registered after its
        /// services; Mono can't load the region manager (it fills WPF controls), so there it gets
        /// none and stops at its views.
        /// </summary>
        public static void InitializeDocumentSegments(IUnityContainer container)
        {
            Initialize(new DocumentSegmentsModule(container, Type.GetType("Mono.Runtime") != null ? null : CreateRegionManager()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IRegionManager CreateRegionManager() => new RegionManager();

        /// <summary>Resolves a service registered under an internal interface, named by its full name.</summary>
        public static object ResolveInternal(IUnityContainer container, string interfaceName) =>
            container.Resolve(typeof(DataModule).Assembly.GetType(interfaceName, true), null);

        /// <summary>Calls the method of an internal interface that takes these arguments.</summary>
        public static object Call(object service, string interfaceName, string method, params object[] args)
        {
            var found = typeof(DataModule).Assembly.GetType(interfaceName, true).GetMethods().Single(m => m.Name == method
                && m.GetParameters().Length == args.Length
                && m.GetParameters().Select((p, i) => args[i] is null || p.ParameterType.IsInstanceOfType(args[i])).All(fits => fits));
            return Invoke(found, service, args);
        }

        /// <summary>Invokes the method, throwing what it threw rather than reflection's wrapper.</summary>
        public static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        public static void Initialize(IModule module)
        {
            var exception = Record.Exception(() => module.Initialize());
            Assert.True(exception is null || exception is TypeLoadException || exception.ToString().Contains("Presentation"), exception?.ToString());
        }
    }
}
