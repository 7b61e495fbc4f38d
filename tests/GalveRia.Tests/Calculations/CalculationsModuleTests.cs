using System;
using Calculations;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Common.Events;
using Data.Events;
using Unity;
using Xunit;

namespace GalveRia.Tests.Calculations
{
    /// <summary>
    /// The calculation hierarchy repositories as CalculationsModule registers them. A hierarchy,
    /// its sections and nodes are view models (their base reads Application.Current), and the
    /// module itself stops at its repositories under Mono (they start from CalculationHierarchy's
    /// static Empty), so this runs on Windows only; rules from hierarchies and the search engines
    /// take a document or taxonomy nodes, which Mono can't build either.
    /// </summary>
    public class CalculationsModuleTests
    {
        [WindowsFact]
        public void ClosingTheDocumentEmptiesTheCalculationHierarchy()
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new CalculationsModule(container));
            var repository = container.Resolve<ICoreCalculationsHierarchyRepository>();
            repository.Initialize(new CalculationHierarchy("ERROR", new[] { new CalculationSection("role/c_01.00", "C 01.00", new CalculationNode[0]) }));
            Assert.True(repository.TryFindCalculationSection("role/c_01.00").HasValue);

            foreach (var handler in container.ResolveAll<IHandles<DocumentClosingEvent>>())
            {
                handler.Handle(new DocumentClosingEvent(Guid.NewGuid(), Guid.NewGuid()));
            }

            Assert.False(repository.TryFindCalculationSection("role/c_01.00").HasValue);
            Assert.Same(CalculationHierarchy.Empty, repository.CalculationHierarchy);
        }
    }
}
