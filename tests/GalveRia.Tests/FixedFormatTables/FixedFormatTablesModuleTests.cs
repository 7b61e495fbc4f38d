using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Data;
using Data.Interfaces;
using FixedFormatTables.Contracts;
using FixedFormatTables.Contracts.CommandsAndQueries;
using GalveRia.Tests.DocumentSegments;
using Unity;
using Xunit;

namespace GalveRia.Tests.FixedFormatTables
{
    /// <summary>
    /// Table reference generation and Z-axis dimensions as FixedFormatTablesModule registers them:
    /// a table that yields one reference (static) and one that yields a reference per sheet member,
    /// and the sheet members a Z-axis header offers. An ApplicationTaxonomy keeps its nodes (WPF
    /// colours), so Mono can't build one and the Z-axis test runs on Windows only. Filing
    /// indicator values are applied to the program's RatDocument with only its id and filing
    /// indicator lists set (its constructor builds author settings that hold a WPF font). Listing
    /// the filing indicators needs an ApplicationTaxonomy, retrieving non-empty tables needs table
    /// references and tag anchors (view models), and migration is started by the application menu's
    /// view model, so Mono reaches none of them.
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

        [Fact]
        public void ApplyingFilingIndicatorValuesReplacesTheDocumentsMarksAndMakesItDirtyOnlyWhenTheyChange()
        {
            var container = JoinedModules.CreateWithServices();
            var document = (RatDocument)FormatterServices.GetUninitializedObject(typeof(RatDocument));
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.Id), Guid.NewGuid());
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.PositiveFilingIndicators), new List<Guid>());
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.NegativeFilingIndicators), new List<Guid>());
            var (filed, notFiled) = (Guid.NewGuid(), Guid.NewGuid());
            document.PositiveFilingIndicators.Add(notFiled);
            container.Resolve<IRatDocumentsRepository>().Add(document);
            var service = container.Resolve<IFilingIndicatorsService>();

            service.Execute(new ApplyFilingIndicatorValuesCommand(document.Id, new[] { filed }, new[] { notFiled }));

            Assert.Equal(new[] { filed }, document.PositiveFilingIndicators);
            Assert.Equal(new[] { notFiled }, document.NegativeFilingIndicators);
            Assert.True(document.IsDirty);
            document.IsDirty = false;
            service.Execute(new ApplyFilingIndicatorValuesCommand(document.Id, new[] { filed }, new[] { notFiled }));
            Assert.False(document.IsDirty);
        }
    }
}
