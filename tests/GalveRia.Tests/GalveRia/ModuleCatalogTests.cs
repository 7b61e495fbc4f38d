using System.Linq;
using System.Reflection;
using Prism.Modularity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The Bootstrapper's module catalog in the order the start initialises it. DocumentSegmentsModule
    /// builds its content view model factory while it initialises; that builds TaxonomyService, which
    /// takes ValidationModule's DPM rule filter and rule factory.
    /// </summary>
    public sealed class ModuleCatalogTests
    {
        [Fact]
        public void Validation_initialises_before_the_document_segments_whose_factory_needs_it()
        {
            var createCatalog = typeof(global::GalveRia.Bootstrapper).GetMethod("CreateModuleCatalog", BindingFlags.Instance | BindingFlags.NonPublic);
            var catalog = (IModuleCatalog)createCatalog.Invoke(new global::GalveRia.Bootstrapper(), null);

            var order = catalog.InDependencyOrder().Select(m => m.ModuleName).ToList();

            Assert.True(order.IndexOf("ValidationModule") < order.IndexOf("DocumentSegmentsModule"));
        }
    }
}
