using System;
using Unity;
using Unity.Injection;
using Unity.Resolution;

namespace Common.CustomInjections
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Registers an instance of TInstance. This is registered as an instance, so have the same lifetime as the container.
        /// </summary>
        /// <typeparam name="TInterface">The interface that we are registering the resolution of.</typeparam>
        /// <typeparam name="TInstance">The concrete type that this class must be/derive from.</typeparam>
        /// <param name="container">The container.</param>
        public static void RegisterInstanceFactory<TInterface, TInstance>(this IUnityContainer container) where TInstance : class, TInterface
        {
            // The lambda captures this container, so each call resolves TInstance with the
            // lifetime that TInstance has there. The Func itself lives as long as the container.
            container.RegisterInstance<Func<TInterface>>(() => container.Resolve<TInstance>());
        }

        /// <summary>
        /// Registers an instance of TInstance. This is registered as an instance, so have the same lifetime as the container.
        /// </summary>
        /// <typeparam name="TParam">Type of param.</typeparam>
        /// <typeparam name="TInstance">The type that we are registering the resolution of.</typeparam>
        /// <param name="container">The container.</param>
        /// <param name="paramName">Name of param.</param>
        public static void RegisterInstanceFactory<TParam, TInstance>(this IUnityContainer container, String paramName)
        {
            // paramName must match a constructor parameter name of TInstance exactly, or the
            // override is not applied to that argument.
            container.RegisterInstance<Func<TParam, TInstance>>(param => container.Resolve<TInstance>(new ParameterOverride(paramName, param)));
        }

        /// <summary>
        /// Registers a new factory for TInstance. This is a auto-factory that will inherit the lifetime of TInstance.
        /// </summary>
        /// <typeparam name="TInstance">The concrete type that we are registering the resolution of.</typeparam>
        /// <param name="container">The container.</param>
        public static void RegisterTypeFactory<TInstance>(this IUnityContainer container)
        {
            //This registers the factory with the interface stated in the return type.
            //In this instance it is Func<TInstance>
            //This means that the container will return a factory pattern, rather than the instance.
            container.RegisterType<Func<TInstance>>(new InjectionFactory(c => (Func<TInstance>)(() => c.Resolve<TInstance>())));
        }

        /// <summary>
        /// Registers a new factory for TInstance. This is a auto-factory that will inherit the lifetime of TInstance.
        /// </summary>
        /// <typeparam name="TParam">Type of param.</typeparam>
        /// <typeparam name="TInstance">The concrete type that we are registering the resolution of.</typeparam>
        /// <param name="container">The container.</param>
        /// <param name="paramName">Nmae of param.</param>
        public static void RegisterTypeFactory<TParam, TInstance>(this IUnityContainer container, String paramName)
        {
            //This registers the factory with the interface stated in the return type.
            //In this instance it is Func<TParam, TInstance>
            //This means that the container will return a factory pattern, rather than the instance.
            container.RegisterType<Func<TParam, TInstance>>(new InjectionFactory(c => (Func<TParam, TInstance>)(param => c.Resolve<TInstance>(new ParameterOverride(paramName, param)))));
        }

        /// <summary>
        /// Registers a new factory for TInstance. This is a auto-factory that will inherit the lifetime of TInstance.
        /// </summary>
        /// <typeparam name="TParam1">Type of param1.</typeparam>
        /// <typeparam name="TParam2">Type of param2.</typeparam>
        /// <typeparam name="TInstance">The concrete type that we are registering the resolution of.</typeparam>
        /// <param name="container">The container.</param>
        /// <param name="param1Name">Name of param1.</param>
        /// <param name="param2Name">Name of param2.</param>
        public static void RegisterTypeFactory<TParam1, TParam2, TInstance>(this IUnityContainer container, String param1Name, String param2Name)
        {
            //This registers the factory with the interface stated in the return type.
            //In this instance it is Func<TParam1, TParam2, TInstance>
            //This means that the container will return a factory pattern, rather than the instance.
            container.RegisterType<Func<TParam1, TParam2, TInstance>>(new InjectionFactory(c => (Func<TParam1, TParam2, TInstance>)((param1, param2) => c.Resolve<TInstance>(new ParameterOverride(param1Name, param1), new ParameterOverride(param2Name, param2)))));
        }

        /// <summary>
        /// Registers a new factory for TInstance. This is a auto-factory that will inherit the lifetime of TInstance.
        /// </summary>
        /// <typeparam name="TParam1">Type of param1.</typeparam>
        /// <typeparam name="TParam2">Type of param2.</typeparam>
        /// <typeparam name="TParam3">Type of param3.</typeparam>
        /// <typeparam name="TInstance">The concrete type that we are registering the resolution of.</typeparam>
        /// <param name="container">The container.</param>
        /// <param name="param1Name">Name of param1.</param>
        /// <param name="param2Name">Name of param2.</param>
        /// <param name="param3Name">Name of param3</param>
        public static void RegisterTypeFactory<TParam1, TParam2, TParam3, TInstance>(this IUnityContainer container, String param1Name, String param2Name, String param3Name)
        {
            //This registers the factory with the interface stated in the return type.
            //In this instance it is Func<TParam1, TParam2, TParam3, TInstance>
            //This means that the container will return a factory pattern, rather than the instance.
            container.RegisterType<Func<TParam1, TParam2, TParam3, TInstance>>(new InjectionFactory(c => (Func<TParam1, TParam2, TParam3, TInstance>)((param1, param2, param3) => c.Resolve<TInstance>(new ParameterOverride(param1Name, param1), new ParameterOverride(param2Name, param2), new ParameterOverride(param3Name, param3)))));
        }
    }
}
