using System;

namespace Data
{
    /// <summary>
    /// This class denotes a license code for an authorized Evaluation/Limited edition RA Author
    /// </summary>
    public class LicenseCode
    {
        /// <summary>
        /// Constructor for the License Code class
        /// </summary>
        public LicenseCode()
        {
            // A locally generated code is a new random GUID in its default hyphenated text form.
            this.Code = Guid.NewGuid().ToString();
            this.IsLocallyGenerated = true;
        }

        /// <summary>
        /// Constructor for the License Code class.
        /// </summary>
        /// <param name="licenseCode">
        /// The license code.
        /// </param>
        /// <param name="isLocallyGenerated">
        /// Indicates whether the license has been locally generated.
        /// </param>
        public LicenseCode(string licenseCode, bool isLocallyGenerated)
        {
            this.Code = licenseCode;
            this.IsLocallyGenerated = isLocallyGenerated;
        }

        /// <summary>
        /// Gets the license code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets a value indicating whether the license has been locally generated.
        /// </summary>
        public bool IsLocallyGenerated { get; set; }
    }
}
