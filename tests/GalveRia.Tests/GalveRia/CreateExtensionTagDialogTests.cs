using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The create extension tag dialog: its OK button binds ConfirmCommand, whose CanExecute is
    /// asked when the view gets the view model, before the dialog's parameters (and with them the
    /// tag properties) have come.
    /// </summary>
    public class CreateExtensionTagDialogTests
    {
        [Fact]
        public void Ok_is_not_offered_before_the_parameters_come()
        {
            var viewModel = Create("GalveRia.TaxonomyExtension.CreateTag.CreateExtensionTagDialogViewModel");

            Assert.False((bool)Invoke(viewModel, "CanConfirm"));
        }
    }
}
