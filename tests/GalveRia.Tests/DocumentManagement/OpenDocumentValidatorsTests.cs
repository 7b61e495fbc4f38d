using System;
using Data;
using Data.DocumentSegments;
using GalveRia.Tests.DocumentSegments;
using Unity;
using Xunit;

namespace GalveRia.Tests.DocumentManagement
{
    /// <summary>
    /// Opening a document runs DocumentManagementModule's validators. Under Mono the module
    /// registers nothing (its first registration method names WPF's SizeToContent), so the
    /// validator is built by its type name through the container the other modules filled. The
    /// taxonomy validators (deleted, unlicensed, legacy) take the taxonomy licensing service,
    /// which reaches MessageService, so Mono can't build them.
    /// </summary>
    public class OpenDocumentValidatorsTests
    {
        private static (bool isSuccess, string errorMessage) Validate(object validator, IRatDocument document)
        {
            var result = validator.GetType().GetMethod("Validate").Invoke(validator, new object[] { document });
            return ((bool)result.GetType().GetProperty("IsSuccess").GetValue(result),
                (string)result.GetType().GetProperty("ErrorMessage").GetValue(result));
        }

        [Fact]
        public void A_free_format_document_without_segments_is_refused_and_one_with_a_segment_opens()
        {
            var container = DocumentSegmentsModuleTests.StartModules();
            var document = DocumentSegmentsModuleTests.AddDocument(container);
            var validator = JoinedModules.ResolveInternal(container, "DocumentManagement.OpenFile.Services.Validation.FreeFormatSegmentsExistenceValidator");

            var empty = Validate(validator, document);
            document.DocumentSegments.Add(new RaSegmentContent(Guid.NewGuid(), new DevExpress.XtraRichEdit.RichEditDocumentServer().Document));
            var withSegment = Validate(validator, document);

            Assert.False(empty.isSuccess);
            Assert.Contains("malformed", empty.errorMessage);
            Assert.True(withSegment.isSuccess);
        }
    }
}
