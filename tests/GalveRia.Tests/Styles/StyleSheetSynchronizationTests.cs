using System.Drawing;
using Data;
using Data.Interfaces;
using Unity;
using Xunit;

namespace GalveRia.Tests.Styles
{
    /// <summary>
    /// Segments share their styles when the current segment changes
    /// (DocumentStylesSynchronizationService), but each keeps its own style colours.
    /// </summary>
    public class StyleSheetSynchronizationTests
    {
        [Fact]
        public void SynchronizingWithoutColorCopiesTheStyleButKeepsTheTargetsColours()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var factory = container.Resolve<IDocumentFactory>();
            var source = factory.CreateDocument();
            var target = factory.CreateDocument();
            source.ParagraphStyles["Normal"].Bold = true;
            source.ParagraphStyles["Normal"].ForeColor = Color.Red;
            target.ParagraphStyles["Normal"].ForeColor = Color.Blue;

            new StyleSheet(source).Synchronize(target, color: false);

            Assert.True(target.ParagraphStyles["Normal"].Bold);
            Assert.Equal(Color.Blue, target.ParagraphStyles["Normal"].ForeColor);
        }
    }
}
