using Data;
using FixedFormatTables.Contracts;
using Unity;
using Xunit;

namespace GalveRia.Tests.FixedFormatTables
{
    /// <summary>
    /// Table reference generation as FixedFormatTablesModule registers it: a table that yields one
    /// reference (static) and one that yields a reference per sheet member. Retrieving tables,
    /// filing indicators and migration start from an IRatDocument, which Mono can't build (its
    /// author settings hold a WPF font), and the Z-axis dimensions from an ApplicationTaxonomy's
    /// nodes (WPF colours).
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
    }
}
