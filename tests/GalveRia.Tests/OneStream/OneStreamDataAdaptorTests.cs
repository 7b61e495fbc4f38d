using System;
using System.Linq;
using Data;
using OneStream;
using OneStream.Models;
using Xunit;

namespace GalveRia.Tests.OneStream
{
    /// <summary>
    /// What the data service and the connection editor read of the OneStream adaptor: its info
    /// names the connection provider the data service creates for it, and the mapping table gets
    /// a column for each dimension that is mapped from the document.
    /// </summary>
    public class OneStreamDataAdaptorTests
    {
        [Fact]
        public void InfoNamesTheConnectionProviderTheDataServiceCreates()
        {
            var info = OneStreamDataAdaptor.Info;

            Assert.Equal(typeof(OneStreamDataAdaptor).FullName, info.TypeName);
            Assert.Equal(typeof(OneStreamConnectionProvider), Type.GetType(info.ConnectionProviderType));
        }

        [Fact]
        public void MappingTableHasAColumnForEachMappedDimension()
        {
            Assert.Equal(
                new[] { MappingIdentifierType.PeriodTime, MappingIdentifierType.EntityIdentifier, MappingIdentifierType.UnitValue },
                OneStreamDataAdaptor.MappingTypes.ToArray());
        }
    }
}
