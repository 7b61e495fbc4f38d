/*
 * Maps a fixed set of authority id strings to the XML envelope view model each one needs: two ids
 * yield a French envelope and one yields a Belgian envelope.
 */
using DocumentCreationInfrastructure.ViewModels;

namespace DocumentCreationInfrastructure.Services
{
    internal sealed class XmlEnvelopeViewModelFactory : IXmlEnvelopeViewModelFactory
    {
        public XmlEnvelopeViewModel TryCreate(string authorityId)
        {
            switch (authorityId)
            {
                // France Authorities
                case "D42C19D1-6277-4D6D-99B9-321E024ED950":
                case "EBE137F0-3C5C-4284-8530-F9D507CE016A":
                    return new FrenchXmlEnvelopeViewModel();
                
                // Belgium Authorities
                case "65D76705-AC97-4390-8366-8EE62C91F252":
                    return new BelgiumXmlEnvelopeViewModel();
            }
            
            // Any other id, including null, falls through to null, and matching is exact and
            // case-sensitive, so the same GUID in lowercase also returns null; callers must check
            // for null.
            return null;
        }
    }
}
