using System.Runtime.Serialization;
using System.Threading;
using Common.Reactive;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The multi-tag data adaptor pane, built without ViewModel's constructor (it reads
    /// Application.Current): Load Rows marks the rows out of date and hands their load to the
    /// pane's throttler (RefreshRows was empty, so no load ever ran).
    /// </summary>
    public class DataAdaptorPaneTests
    {
        [Fact]
        public void LoadRowsLoadsTheRows()
        {
            var type = DialogViewModels.Type("GalveRia.DataAdaptorConfiguration.DataAdaptorViewModel");
            var viewModel = FormatterServices.GetUninitializedObject(type);
            using (var loaded = new ManualResetEventSlim())
            {
                type.GetField("_cancellableUpdatesThrottler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(viewModel, new CancellableUpdatesThrottler(_ => loaded.Set(), 0));

                DialogViewModels.Invoke(viewModel, "ExecuteLoadRowsCommand", (object)null);

                Assert.True(loaded.Wait(5000));
            }
        }
    }
}
