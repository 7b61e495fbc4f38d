/*
 * Loads every resource class in the program's assembly by reflection and checks two things about
 * its strings. One test gathers each static string property of a class with a ResourceManager that
 * returns null, which is how a Designer property reads when its resource entry is missing. A
 * theory formats one named string with as many marker values as its callers pass and requires
 * every marker to appear in the result. Both tests look up types in the assembly held by Program
 * and tolerate types that fail to load.
 */
using System;
using System.Linq;
using System.Reflection;
using Common;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// The parts' strings, written from the names their Designer files give: every Designer
    /// property finds its entry, and a format string takes the values its callers hand, showing
    /// each of them (a placeholder past the last value throws FormatException).
    /// </summary>
    public class WrittenStringsTests
    {
        /// <summary>
        /// Assembly of ProgressReportData; the theory expects to find every listed resource class
        /// in it by full name.
        /// </summary>
        private static readonly Assembly Program = typeof(ProgressReportData).Assembly;

        [Fact]
        public void EveryDesignerPropertyFindsItsEntry()
        {
            // Only string properties are checked, so ResourceManager and Culture are skipped; the
            // result holds full names, so a failure shows each missing entry.
            var missing = LoadableTypes()
                .Where(t => t.Namespace != null && t.Namespace.EndsWith(".Properties") && t.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public) != null)
                .SelectMany(t => t.GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(p => p.PropertyType == typeof(string) && p.GetValue(null) == null)
                    .Select(p => t.FullName + "." + p.Name))
                .ToList();

            Assert.Empty(missing);
        }

        /// <summary>Types whose members name WPF don't load under Mono; the string classes do.</summary>
        private static Type[] LoadableTypes()
        {
            try
            {
                return Program.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load appear as nulls in the exception's array and are
                // dropped, so the remaining types can still be checked.
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        [Theory]
        [InlineData("DocumentManagement.Properties.Resources", "SaveFileAsCommandDocumentSaveErrorMessage", 1)]
        [InlineData("DataAdaptors.Common.Properties.Resources", "MultiAdaptorRowViewModelPositonLabel", 1)]
        [InlineData("NetSuite.Properties.Resources", "TestingConnectionBusyMessage", 1)]
        [InlineData("Validation.Properties.Resources", "EqualToValidatorPassMessage", 2)]
        [InlineData("Validation.Properties.Resources", "EqualToValidatorFailMessage", 2)]
        [InlineData("Validation.Properties.Resources", "GreaterThanEqualToValidatorPassMessage", 2)]
        [InlineData("Validation.Properties.Resources", "GreaterThanEqualToValidatorFailMessage", 2)]
        [InlineData("Validation.Properties.Resources", "GreaterThanValidatorPassMessage", 2)]
        [InlineData("Validation.Properties.Resources", "GreaterThanValidatorFailMessage", 2)]
        [InlineData("Validation.Properties.Resources", "LessThanEqualToSetValidatorPassMessage", 2)]
        [InlineData("Validation.Properties.Resources", "LessThanEqualToSetValidatorFailMessage", 2)]
        [InlineData("Validation.Properties.Resources", "MustExistValidatorPassMessage", 2)]
        [InlineData("Validation.Properties.Resources", "MustExistValidatorFailMessage", 2)]
        [InlineData("Validation.Properties.Resources", "DuplicateValidatorTagValueForExportFailMessagePart", 1)]
        [InlineData("Validation.Properties.Resources", "TaxonomyEntryValidatorEntriesCompatibleFailMessage", 1)]
        [InlineData("Validation.Properties.Resources", "TaxonomyEntryValidatorFailMessage", 1)]
        [InlineData("Validation.Properties.Resources", "TextTagLengthValidatorFailMessage", 1)]
        [InlineData("Validation.Properties.Resources", "DpmRuleValidatorProgress_3_args", 3)]
        [InlineData("Services.Export.Properties.Resources", "XbrlExportServiceInvalidDecimalSymbolMessage", 1)]
        [InlineData("GalveRia.Properties.Resources", "RefreshLinksStatusViewModelProcessDataAdaptorsValuesChangesFoundVariableRowString", 1)]
        [InlineData("Services.Properties.Resources", "LicenseServiceGetLicensingLoadMessageFullMessage2", 1)]
        [InlineData("Services.Properties.Resources", "ValidationServiceTupleValidationTagsDoesNotFormThePartOfGroupDefinition", 1)]
        [InlineData("Calculations.Properties.Resources", "InconsistentCalculationPeriodValidationMessagePattern", 4)]
        [InlineData("Sql.Properties.Resources", "SqlTableNotFoundErrorMessage", 1)]
        public void FormatStringShowsEachValueItsCallersHand(string resources, string name, int values)
        {
            // The true argument makes a wrong class name throw instead of returning null; a wrong
            // property name fails the test when GetValue is called on null.
            var format = (string)Program.GetType(resources, true)
                .GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .GetValue(null);
            // The markers are distinct texts, for 2 values "<value0>" and "<value1>", so each one
            // can be found in the output.
            var arguments = Enumerable.Range(0, values).Select(i => (object)("<value" + i + ">")).ToArray();

            var text = string.Format(format, arguments);

            // A format that ignores one of its values still formats without error; this check is
            // what catches it.
            Assert.All(arguments, a => Assert.Contains((string)a, text));
        }
    }
}
