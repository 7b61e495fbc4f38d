/*
 * Validates X.509 certificates by rejecting null and then applying the standard chain-trust check.
 */
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;

namespace HFM
{
    public class CustomCertificateValidator : X509CertificateValidator
    {
        public override void Validate(X509Certificate2 certificate)
        {
            // A null certificate is rejected.
            if (certificate == null)
            {
                throw new System.ArgumentNullException("certificate");
            }

            // A chain-trust failure surfaces as an exception from Validate.
            ChainTrust.Validate(certificate);
        }
    }
}
