using DocumentCreationInfrastructure;
using DocumentCreationInfrastructure.Services;
using DocumentCreationInfrastructure.ViewModels;
using Unity;
using Xunit;

namespace GalveRia.Tests.DocumentCreation
{
    /// <summary>
    /// The XML envelope as DocumentCreationInfrastructureModule registers it: only the French and
    /// Belgian authorities, named by their exact ids, file with an envelope. The envelope forms are
    /// view models (their base reads Application.Current), so building one runs on Windows only;
    /// creating a document needs author settings with a WPF font, and the default currencies read
    /// the installed Configuration/Measures.xml, so neither runs here.
    /// </summary>
    public class DocumentCreationInfrastructureModuleTests
    {
        private static IXmlEnvelopeViewModelFactory CreateFactory()
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new DocumentCreationInfrastructureModule(container));
            return container.Resolve<IXmlEnvelopeViewModelFactory>();
        }

        [Fact]
        public void AnAuthorityNotListedOrNamedInOtherCaseFilesWithoutAnEnvelope()
        {
            var factory = CreateFactory();

            Assert.Null(factory.TryCreate("2A3B4C5D-0000-0000-0000-000000000000"));
            Assert.Null(factory.TryCreate("d42c19d1-6277-4d6d-99b9-321e024ed950"));
        }

        [WindowsFact]
        public void TheFrenchAndBelgianAuthoritiesFileWithTheirOwnEnvelopes()
        {
            var factory = CreateFactory();

            Assert.IsType<FrenchXmlEnvelopeViewModel>(factory.TryCreate("D42C19D1-6277-4D6D-99B9-321E024ED950"));
            Assert.IsType<BelgiumXmlEnvelopeViewModel>(factory.TryCreate("65D76705-AC97-4390-8366-8EE62C91F252"));
        }
    }
}
