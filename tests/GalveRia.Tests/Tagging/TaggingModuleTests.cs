using System;
using System.Linq;
using DevExpress.XtraRichEdit.Model;
using Data;
using Tagging;
using Tagging.Contracts;
using Unity;
using Xunit;

namespace GalveRia.Tests.Tagging
{
    /// <summary>
    /// Tagging as the Bootstrapper joins it (the modules it initialises, TaggingModule last). The
    /// scales service (it takes IAuthorSettings, whose settings carry a WPF FontFamily) and the
    /// table-definition processors (ApplicationTaxonomy's nodes carry a WPF Color) can't be built
    /// under Mono; the anchor resolver that tag navigation and export start from can.
    /// </summary>
    public class TaggingModuleTests
    {
        internal static IUnityContainer CreateContainer()
        {
            var container = JoinedModules.CreateWithServices();
            new TaggingModule(container).Initialize();
            return container;
        }

        [Fact]
        public void TagAnchorsAreTheBookmarksNamedAsAnchorsInDocumentOrder()
        {
            var resolver = CreateContainer().Resolve<IAnchorBookmarkCacheResolver>();
            var pieceTable = new DocumentModel().MainPieceTable;
            foreach (var name in new[] { "_RA_first", "content", "_SR_suppressed", "_RA_second" })
            {
                pieceTable.Bookmarks.Add(new Bookmark(pieceTable, DocumentLogPosition.Zero, DocumentLogPosition.Zero) { Name = name });
            }

            Assert.Equal(new[] { "_RA_first", "_RA_second" }, resolver.GetAnchorBookmarks(pieceTable).Select(b => b.Name));
        }
    }
}
