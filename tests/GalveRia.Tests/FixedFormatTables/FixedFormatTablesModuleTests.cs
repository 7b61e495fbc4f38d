using System.Linq;
using Data;
using FixedFormatTables.Contracts;
using Unity;
using Xunit;

namespace GalveRia.Tests.FixedFormatTables
{
    /// <summary>
    /// Table reference generation and Z-axis dimensions as FixedFormatTablesModule registers them:
    /// a table that yields one reference (static) and one that yields a reference per sheet member,
    /// and the sheet members a Z-axis header offers. An ApplicationTaxonomy keeps its nodes (WPF
    /// colours), so Mono can't build one and the Z-axis test runs on Windows only; retrieving
    /// tables, filing indicators and migration start from an IRatDocument, which Mono can't build
    /// either (its author settings hold a WPF font).
    /// </summary>
    public class FixedFormatTablesModuleTests
    {
        private static TableHeaderDefinition Header(string type, params string[] members)
        {
            var header = new TableHeaderDefinition();
            foreach (var member in members)
            {
                header.AddHeaderCell(new TableHeaderCellDefinition(new[] { new TableAxisConstraint(type, member, Axis.Sheet) }));
            }

            return header;
        }

        private static TableLayoutDefinition Table(params TableHeaderDefinition[] zAxis)
        {
            var table = new TableLayoutDefinition { TableCode = "T1" };
            foreach (var header in zAxis)
            {
                table.ZAxis.Add(header);
            }

            return table;
        }

        [Fact]
        public void OnlyATableWithOneUntypedMemberPerSheetHeaderIsStatic()
        {
            var service = JoinedModules.CreateWithServices().Resolve<ITableReferenceGenerationService>();

            Assert.True(service.IsStaticTable(Table()));
            Assert.True(service.IsStaticTable(Table(Header("explicit-dimension", "eba_CU:EUR"))));
            Assert.False(service.IsStaticTable(Table(Header("explicit-dimension", "eba_CU:EUR", "eba_CU:USD"))));
            Assert.False(service.IsStaticTable(Table(Header("typed-dimension", "eba_typ:CU"))));
        }
        [WindowsFact]
        public void EachCellOfAnExplicitSheetHeaderIsAMemberCodedByItsCellCodeOrElseItsName()
        {
            var service = JoinedModules.CreateWithServices().Resolve<ITableZDimensionsProcessingService>();
            var header = Header("explicit-dimension", "eba_CU:EUR", "eba_CU:USD");
            header.Label = "Currency";
            header.HeaderCells[0].AddLabel("Euro");
            header.HeaderCells[0].CellCode = "010";
            header.HeaderCells[1].AddLabel("US");
            header.HeaderCells[1].AddLabel("dollar");
            var taxonomy = new ApplicationTaxonomy { UniqueId = "tax-1" };

            var dimension = Assert.Single(service.CreateZDimensionsFromHeaders(Table(header), taxonomy, null));

            Assert.Equal(("Currency", "tax-1", false), (dimension.Name, dimension.TaxonomyId, dimension.IsTypedDimension));
            Assert.Equal(new[] { "Euro", "US dollar" }, dimension.Members.Select(m => m.Name));
            Assert.Equal(new[] { "010", "US dollar" }, dimension.Members.Select(m => m.CellCode.Code));
            Assert.Equal("eba_CU:USD", Assert.Single(dimension.Members[1].Constraints).Value);
        }
    }
}
