using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Data;
using GalveRia.OtherUnits;
using TaxonomyData;
using Xunit;

namespace GalveRia.Tests.Taxonomy
{
    /// <summary>
    /// The Other Units dialog's view model on a document's units. Its base and the application
    /// menu view model it reads the document through need WPF (Visibility, Application), so this
    /// runs on Windows; the menu view model holds only the current document service.
    /// </summary>
    public class OtherUnitsTests
    {
        [WindowsFact]
        public void TheDialogAddsEditsAndDeletesTheDocumentsUnits()
        {
            var shares = new XbrlUnit(new XbrlMeasure { Type = MeasureType.Shares, Value = "shares", Description = "Shares" });
            var units = new ObservableCollection<XbrlUnit> { shares };
            var document = global::GalveRia.Tests.GalveRia.CurrentDocument.Document((nameof(RatDocument.Units), units));
            var menu = (ApplicationMenuViewModel)FormatterServices.GetUninitializedObject(typeof(ApplicationMenuViewModel));
            typeof(ApplicationMenuViewModel).GetField("_currentDocumentService", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(menu, global::GalveRia.Tests.GalveRia.CurrentDocument.Service(document));
            var viewModel = new OtherUnitsViewModel(menu);

            viewModel.AddCommand.Execute(null);
            viewModel.NameToAdd = "Shares squared";
            viewModel.NumeratorDescriptionToAdd = "Shares";
            viewModel.NumeratorExponentToAdd = global::Common.Helpers.EnumHelper.GetDescription(MeasureExponentsEnum.Squared);
            viewModel.SaveAddCommand.Execute(null);

            var added = units.Single(u => u.Name == "Shares squared");
            Assert.Equal("shares", added.Numerator.Value);
            Assert.Equal(2, added.NumeratorExponent);
            Assert.Null(added.Denominator);

            viewModel.EditCommand.Execute(null);
            viewModel.NameToEdit = "Shares to the second";
            viewModel.SaveEditCommand.Execute(null);
            Assert.Equal("Shares to the second", added.Name);

            viewModel.DeleteCommand.Execute(null);
            Assert.Equal(new[] { shares }, units);
            Assert.True(document.IsDirty);
        }
    }
}
