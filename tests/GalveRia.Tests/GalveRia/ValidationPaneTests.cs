using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ValidationViewModel = global::GalveRia.ValidationView.ValidationViewModel;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The validation pane's refresh drops a refresh that arrives while another runs. The view
    /// model can't be built whole here (the menu view model it takes is WPF's), so it is the
    /// program's class with only its guard set; with no current document service the refresh
    /// throws at its start. Its static late-bound commands are WPF commands, so this runs on
    /// Windows only.
    /// </summary>
    public class ValidationPaneTests
    {
        [WindowsFact]
        public async Task A_refresh_that_threw_does_not_keep_later_refreshes_from_running()
        {
            var viewModel = (ValidationViewModel)FormatterServices.GetUninitializedObject(typeof(ValidationViewModel));
            typeof(ValidationViewModel).GetField("_lock", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(viewModel, new SemaphoreSlim(1, 1));

            await Assert.ThrowsAsync<NullReferenceException>(() => viewModel.RefreshValidationsAsync());
            // A later refresh, from whatever thread, runs again rather than returning at the guard.
            await Assert.ThrowsAsync<NullReferenceException>(() => Task.Run(() => viewModel.RefreshValidationsAsync()));
        }
    }
}
