using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;

namespace HFM
{
    public class CustomCertificateValidator : X509CertificateValidator
    {
        public override void Validate(X509Certificate2 certificate)
        {
            // A null certificate returns without any check being run.
            if (certificate == null)
            {
                return;
            }

            // Validation is left to the standard chain-trust validator.
            ChainTrust.Validate(certificate);
        }
    }
}
