/*
 * Checks whether a path is among an assembly's resources, read from the resource set named after
 * the assembly plus ".g". GetResourcePaths yields each key lazily, and the manager is released
 * when enumeration ends or is abandoned.
 */
namespace Common.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Threading;

    public static class ResourcesHelper
    {
        public static bool ResourceExists(string resourcePath)
        {
            return ResourceExists(Assembly.GetExecutingAssembly(), resourcePath);
        }

        public static bool ResourceExists(Assembly assembly, string resourcePath)
        {
            var resources = GetResourcePaths(assembly);
            // Contains stops at the first matching key, which ends the enumeration and releases
            // the manager.
            return resources.Contains(resourcePath);
        }

        public static IEnumerable<object> GetResourcePaths(Assembly assembly)
        {
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            string resource = assembly.GetName().Name + ".g";
            var manager = new ResourceManager(resource, assembly);
            try
            {
                // The two true flags create the set if it is not loaded and fall back to parent
                // cultures.
                var resourceSet = manager.GetResourceSet(currentCulture, true, true);
                foreach (System.Collections.DictionaryEntry entry in resourceSet)
                {
                    yield return entry.Key;
                }
            }
            finally
            {
                manager.ReleaseAllResources();
            }
        }
    }
}
