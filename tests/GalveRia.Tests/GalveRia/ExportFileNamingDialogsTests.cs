using System;
using System.Collections.Generic;
using Data;
using Services.Export;
using Services.Export.Contracts;
using Unity;
using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The names an export asks for: the custom XBRL naming dialog (authorities with prescribed
    /// names) and the exported file-name parameters dialog (a taxonomy's manual parameters), each
    /// followed through its view model and validator.
    /// </summary>
    public class ExportFileNamingDialogsTests
    {
        /// <summary>
        /// ExportToXbrlCommand opens the dialog with ExportModule's name provider, the report date
        /// and the taxonomy's custom name; each choice must be made and the identification number
        /// is eight digits, then the name is built from the first letters of the choices.
        /// </summary>
        [Fact]
        public void Custom_xbrl_naming_asks_for_every_choice_and_eight_digits_then_builds_the_name()
        {
            var container = new UnityContainer();
            new ExportModule(container).Initialize();
            var dialog = Create("GalveRia.Commands.Export.CustomXbrlNaming.CustomXbrlNamingDialogViewModel",
                ("_customXbrlFileNameProvider", container.Resolve<ICustomXbrlFileNameProvider>()),
                ("_reportDate", new DateTime(2020, 12, 31)),
                ("_taxonomyXbrlCustomName", "CSBPXX"));
            ValidateAll(dialog);

            Assert.True(((System.ComponentModel.INotifyDataErrorInfo)dialog).HasErrors);
            foreach (var choice in new[] { "ReportingEntity", "IdentificationNumber", "AccountingVersion", "FinalVersion", "SubType" })
            {
                Assert.Single(Errors(dialog, choice));
            }

            Set(dialog, "ReportingEntity", "B - Banks");
            Set(dialog, "AccountingVersion", "L");
            Set(dialog, "FinalVersion", "D - Definitive version (PRODUCTION - FINREP only)");
            Set(dialog, "SubType", "S - Simplified");
            foreach (var number in new[] { "1234567", "1234567A", "123456789" })
            {
                Set(dialog, "IdentificationNumber", number);
                Assert.Single(Errors(dialog, "IdentificationNumber"));
            }

            Set(dialog, "IdentificationNumber", "12345678");

            Assert.False(((System.ComponentModel.INotifyDataErrorInfo)dialog).HasErrors);
            Assert.Equal("COFREP-B12345678-2020-12-CSBPXX-01-L-D-S", Invoke(dialog, "CreateCustomXbrlName"));
        }

        /// <summary>
        /// Each manual parameter is entered against its own pattern and shows its own error
        /// message; the dialog is valid only when every parameter is, and hands back the values by
        /// parameter name.
        /// </summary>
        [Fact]
        public void File_name_parameters_follow_their_patterns_and_come_back_by_name()
        {
            var year = Parameter(new ManualParameter("year", "xhtml", "{0}", "Year", "^[0-9]{4}$", "Four digits"));
            var entity = Parameter(new ManualParameter("entity", "xhtml", "{0}", "Entity", "^[A-Z]+$", "Capital letters"));
            var dialog = Create("GalveRia.EnterExportedFileNameParamsDialog.EnterExportedFileNameParamsViewModel",
                ("<Parameters>k__BackingField", CreateList(year, entity)));

            Assert.Equal(new[] { "Four digits" }, Errors(year, "Value"));
            Set(year, "Value", "20x0");
            Assert.Equal(new[] { "Four digits" }, Errors(year, "Value"));
            Set(year, "Value", "2020");
            Assert.Empty(Errors(year, "Value"));
            Assert.False((bool)Get(dialog, "AreParametersValid"));

            Set(entity, "Value", "ACME");

            Assert.True((bool)Get(dialog, "AreParametersValid"));
            Assert.Equal(new Dictionary<string, string> { ["year"] = "2020", ["entity"] = "ACME" },
                (IReadOnlyDictionary<string, string>)Invoke(dialog, "GetParameterValuesByName"));
        }

        /// <summary>The parameter's view model as its constructor leaves it: empty, validated at once.</summary>
        private static object Parameter(ManualParameter parameter)
        {
            var viewModel = Create("GalveRia.EnterExportedFileNameParamsDialog.ManualParameterViewModel",
                ("<Core>k__BackingField", parameter), ("_value", string.Empty));
            ValidateAll(viewModel);
            return viewModel;
        }

        private static object CreateList(params object[] parameters)
        {
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(parameters[0].GetType()));
            foreach (var parameter in parameters)
            {
                list.Add(parameter);
            }

            return list;
        }
    }
}
