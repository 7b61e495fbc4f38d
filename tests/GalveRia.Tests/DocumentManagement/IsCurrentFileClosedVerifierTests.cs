/*
 * Runs the internal IsCurrentFileClosedVerifier, created by reflection, against a stub close
 * service that always reports Success. It checks that the verifier decides from whether the
 * current document is gone, not from the close result.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Data;
using DocumentManagement.Contracts;
using Services.CurrentDocument;
using Xunit;
using CurrentDocument = GalveRia.Tests.GalveRia.CurrentDocument;

namespace GalveRia.Tests.DocumentManagement
{
    /// <summary>
    /// Opening a file first closes the open report. The close returns Success also when its
    /// prompt's Save was abandoned and the report stayed open; the open must not go on then.
    /// </summary>
    public class IsCurrentFileClosedVerifierTests
    {
        /// <summary>
        /// Runs the given action in place of a real close, then reports Success whatever the action
        /// did.
        /// </summary>
        private sealed class CloseFileService : ICloseFileService
        {
            private readonly Action _close;

            public CloseFileService(Action close) => _close = close;

            public Task<CloseFileResult> CloseFileAsync()
            {
                _close();
                return Task.FromResult(CloseFileResult.Success);
            }

            public Task CloseFileIfFileOpenedWithErrorsAsync() => Task.CompletedTask;
        }

        private static bool Verify(CurrentDocumentService currentDocumentService, Action close)
        {
            var type = typeof(DataModule).Assembly.GetType("DocumentManagement.OpenFile.Services.IsCurrentFileClosedVerifier", true);
            var verifier = Activator.CreateInstance(type, currentDocumentService, new CloseFileService(close));
            // Blocks on the task's Result to get the verdict.
            return ((Task<bool>)type.GetMethod("VerifyCurrentFileClosedAsync").Invoke(verifier, null)).Result;
        }

        [Fact]
        public void A_close_that_leaves_the_report_open_is_not_a_closed_file_and_one_that_clears_it_is()
        {
            var service = CurrentDocument.Service(CurrentDocument.Document());
            // Private field cleared by the second close, standing for a report that really closed.
            var currentDocument = typeof(CurrentDocumentService).GetField("_currentDocument", BindingFlags.NonPublic | BindingFlags.Instance);

            // The no-op close runs first, while the document is still set; the second close clears
            // it, so the two calls can't swap places.
            var saveAbandoned = Verify(service, () => { });
            var closed = Verify(service, () => currentDocument.SetValue(service, null));

            Assert.False(saveAbandoned);
            Assert.True(closed);
        }
    }
}
