// Stands in for Prism 6's Prism.Unity.UnityServiceLocatorAdapter (not served by any registry
// here): the CommonServiceLocator view of the Unity container.
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Unity;

namespace Prism.Unity
{
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key) => _container.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => _container.ResolveAll(serviceType);
    }
}
