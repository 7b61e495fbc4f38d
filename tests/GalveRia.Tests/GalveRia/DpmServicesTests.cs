using System.Collections.Generic;
using Data;
using FlexCel.XlsAdapter;
using GalveRia.DpmServices;
using GalveRia.DpmServices.Models;
using TaxonomyData;
using Unity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Importing a variable-row template reads each row's explicit dimension cells through
    /// VariableRowExplicitDimensionProcessor (internal, so built by the container from its type
    /// name): a member may be given by its label, its value in any case, or its index, and an empty
    /// cell cancels the import. (An unknown member's message reads 032's strings, whose resx the
    /// program doesn't hold yet.)
    /// </summary>
    public class DpmServicesTests
    {
        private static readonly TableExplicitDimensionInfo Currency = new TableExplicitDimensionInfo
        {
            Constraint = "CUR",
            ExplicitPossibleValues = new List<EnumMember> { new EnumMember("Euro", "eba_CU:EUR"), new EnumMember("Pound", "eba_CU:GBP") }
        };

        private static readonly TableExplicitDimensionInfo Country = new TableExplicitDimensionInfo
        {
            Constraint = "CTY",
            ExplicitPossibleValues = new List<EnumMember> { new EnumMember("France", "eba_GA:FR"), new EnumMember("Spain", "eba_GA:ES") }
        };

        private static (bool processed, int columnIndex, string domains, bool cancel, List<TablesImportRowValidationData> messages)
            Process(string first, string second)
        {
            var file = new XlsFile();
            file.NewFile(1);
            file.ActiveSheet = 1;
            if (first != null) file.SetCellValue(3, 1, first);
            if (second != null) file.SetCellValue(3, 2, second);
            var context = new ExcelVariableRowContext(file, 3, false);

            var processor = (IVariableRowExplicitDimensionProcessor)JoinedModules.ResolveInternal(new UnityContainer(),
                "GalveRia.DpmServices.VariableRowExplicitDimensionProcessor");

            var columnIndex = 1;
            var messages = new List<TablesImportRowValidationData>();
            bool beyond = false, cancel = false, valid = true;
            var domains = "";
            var processed = processor.ProcessExplicitDimensions(context, ref columnIndex, new[] { Currency, Country }, new List<bool>(), messages,
                ref beyond, ref cancel, ref valid, ref domains);
            return (processed, columnIndex, domains, cancel, messages);
        }

        [Fact]
        public void A_member_is_read_by_its_value_in_any_case_or_by_its_index()
        {
            var result = Process("EBA_cu:gbp", "0");

            Assert.True(result.processed);
            Assert.Equal(3, result.columnIndex);
            Assert.Equal(",CUR-Pound,CTY-France", result.domains);
            Assert.Empty(result.messages);
        }

        [Fact]
        public void An_empty_dimension_cell_cancels_the_import()
        {
            var empty = Process("Euro", null);

            Assert.False(empty.processed);
            Assert.True(empty.cancel);
            Assert.Equal(2, empty.columnIndex);
            Assert.Empty(empty.messages);
        }
    }
}
