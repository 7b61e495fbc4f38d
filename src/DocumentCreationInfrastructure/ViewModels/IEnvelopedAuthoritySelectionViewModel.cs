/*
 * Adds an optional XML envelope, a requirement flag and error state to authority selection, also
 * exposing the envelope as a SuccincT Option.
 */
using SuccincT.Options;

namespace DocumentCreationInfrastructure.ViewModels
{
    public interface IEnvelopedAuthoritySelectionViewModel : IAuthoritySelectionViewModel
    {
        bool IsXmlEnvelopeRequired { get; set; }
        XmlEnvelopeViewModel XmlEnvelope { get; }
        bool HasErrors { get; }
        Option<XmlEnvelopeViewModel> TryGetXmlEnvelope();
    }
}
