using System;
using System.Linq;
using DevExpress.XtraRichEdit.Model;
using Common.Logging;
using Data;
using Prism.Events;
using Prism.Logging;
using Services;
using Services.Application;
using Services.Application.Contracts;
using Services.Serialization;
using Tagging;
using Tagging.Contracts;
using Unity;
using Unity.Lifetime;
using Validation;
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
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new Log4NetLogger());
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IBusyService, BusyService>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<global::Common.IContext>(new WpfContext());
            container.RegisterInstance(new EncryptionKey(string.Empty));

            new DataModule(container).Initialize();
            // The modules before TaggingModule end with WPF parts (interaction dialogs and their
            // triggers), which can't load without PresentationCore (Mono); every service before
            // them is registered.
            InitializeUpToWpf(new ServicesApplicationModule(container));
            InitializeUpToWpf(new SerializationModule(container));
            InitializeUpToWpf(new ValidationModule(container));
            InitializeUpToWpf(new ServicesModule(container));
            new TaggingModule(container).Initialize();
            return container;
        }

        private static void InitializeUpToWpf(Prism.Modularity.IModule module)
        {
            var exception = Record.Exception(module.Initialize);
            Assert.True(exception is null || exception.ToString().Contains("Presentation") || exception.ToString().Contains("IInteractionDialogService"), exception?.ToString());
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
