// Stands in for Prism 6's Prism.Modularity (not served by any registry here): the modules the
// Bootstrapper lists, each named with the modules it depends on, handed out in the order in which
// they are to be initialised.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInfo
    {
        public ModuleInfo(string name, string type, params string[] dependsOn)
        {
            ModuleName = name ?? throw new ArgumentNullException(nameof(name));
            ModuleType = type ?? throw new ArgumentNullException(nameof(type));
            DependsOn = new Collection<string>(dependsOn?.ToList() ?? new List<string>());
        }

        public string ModuleName { get; }

        /// <summary>
        /// The module's assembly-qualified type name.
        /// </summary>
        public string ModuleType { get; }

        public Collection<string> DependsOn { get; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        /// <summary>
        /// The modules, each after every module it depends on; throws on a duplicate name, a
        /// dependency that is not in the catalog, or a cycle.
        /// </summary>
        IEnumerable<ModuleInfo> InDependencyOrder();
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules;

        public ModuleCatalog(IEnumerable<ModuleInfo> modules)
        {
            _modules = modules?.ToList() ?? throw new ArgumentNullException(nameof(modules));
        }

        public IEnumerable<ModuleInfo> Modules => _modules;

        public IEnumerable<ModuleInfo> InDependencyOrder()
        {
            var byName = new Dictionary<string, ModuleInfo>();
            foreach (var module in _modules)
            {
                if (byName.ContainsKey(module.ModuleName))
                    throw new InvalidOperationException("The module catalog lists " + module.ModuleName + " twice.");
                byName.Add(module.ModuleName, module);
            }

            var ordered = new List<ModuleInfo>();
            var visiting = new HashSet<string>();
            var done = new HashSet<string>();

            void Visit(ModuleInfo module)
            {
                if (done.Contains(module.ModuleName))
                    return;
                if (!visiting.Add(module.ModuleName))
                    throw new InvalidOperationException("The modules depend on each other in a cycle through " + module.ModuleName + ".");

                foreach (var dependency in module.DependsOn)
                {
                    if (!byName.TryGetValue(dependency, out var required))
                        throw new InvalidOperationException(module.ModuleName + " depends on " + dependency + ", which is not in the module catalog.");
                    Visit(required);
                }

                visiting.Remove(module.ModuleName);
                done.Add(module.ModuleName);
                ordered.Add(module);
            }

            // Modules that do not depend on each other keep the catalog's order.
            foreach (var module in _modules)
                Visit(module);

            return ordered;
        }
    }
}
