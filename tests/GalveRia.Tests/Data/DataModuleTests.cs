using System;
using System.Linq;
using Data;
using Data.Interfaces;
using TaxonomyData.Enums;
using Unity;
using Xunit;

namespace GalveRia.Tests.Data
{
    /// <summary>
    /// Documents as DataModule registers them: each comes with repositories of its own, holds the
    /// entities, periods and contexts added to it, and is found among the open documents, which
    /// all resolvers share.
    /// </summary>
    public class DataModuleTests
    {
        [Fact]
        public void DocumentsHaveTheirOwnContentAndAreFoundAmongTheOpenDocuments()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var document = container.Resolve<IRatDocument>();
            var other = container.Resolve<IRatDocument>();
            var entity = new XbrlEntity { EntityIdentifier = "5299000J2N45DDNE4Y28" };
            var period = new XbrlPeriod { Type = PeriodType.Instant, StartDate = new DateTime(2020, 12, 31) };

            document.Entities.Add(entity);
            document.Periods.Add(period);
            document.Contexts.Add(new TagContext("c1", period.Id, entity.Id, period, entity, new BaseDomainMemberReference[0], new BaseDomainMemberReference[0]));
            container.Resolve<IRatDocumentsRepository>().Add(document);

            Assert.Same(document, container.Resolve<IRatDocumentsRepository>().Find(document.Id));
            Assert.False(container.Resolve<IRatDocumentsRepository>().Contains(other.Id));
            Assert.NotSame(document.XbrlTags, other.XbrlTags);
            Assert.Equal("c1", document.Contexts.Single().Id);
            Assert.Empty(other.Contexts);
        }
    }
}
