using System.Collections.Generic;

namespace Services.Interfaces
{
    /// <summary>
    /// An interface defining a contract for data bundle configuration
    /// for RAT documents
    /// </summary>
    internal interface IRatDocumentDataBundleConfiguration
    {
        /// <summary>
        /// Returns the names of properties that have to be serialized for the specified data bundle
        /// </summary>
        /// <param name="documentDataBundle">Data bundle for which the elements are to be acquired</param>
        /// <returns>Names of the properties that serve as the source for data for the specified data bundle</returns>
        IEnumerable<string> GetElementsForBundle(RatDocumentDataBundle documentDataBundle);
    }
}
