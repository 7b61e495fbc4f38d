/*
 * Contract for building an XML envelope view model from an authority id, or none.
 */
using DocumentCreationInfrastructure.ViewModels;

namespace DocumentCreationInfrastructure.Services
{
    public interface IXmlEnvelopeViewModelFactory
    {
        XmlEnvelopeViewModel TryCreate(string authorityId);
    }
}
