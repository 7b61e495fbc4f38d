using Data;
using Data.Interfaces;
using Unity;
using Xunit;

namespace GalveRia.Tests.Editor
{
    /// <summary>
    /// The editor shows a segment by copying its content into the editor's own document through
    /// DataModule's document factory (041's LoadDocumentBehavior; the behaviour and the control are
    /// WPF, so Mono follows the copy between two of the factory's documents).
    /// </summary>
    public class EditorDocumentTests
    {
        [Fact]
        public void SegmentContentIsCopiedIntoTheEditorsDocument()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var factory = container.Resolve<IDocumentFactory>();
            var segmentContent = factory.CreateDocument();
            segmentContent.InsertText(segmentContent.Range.Start, "Balance sheet\rAssets");
            segmentContent.Bookmarks.Create(segmentContent.CreateRange(14, 6), "anchor");
            var editorDocument = factory.CreateDocumentServer().Document;

            factory.CloneDocument(segmentContent, editorDocument);

            Assert.Equal("Balance sheet\rAssets", editorDocument.GetText(editorDocument.Range));
            Assert.Equal("Assets", editorDocument.GetText(editorDocument.Bookmarks["anchor"].Range));
        }
    }
}
