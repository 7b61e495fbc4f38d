using System.Collections.Generic;

using TaxonomyData;

namespace Data.Interfaces
{
    /// <summary>
    /// The IConvertToTaxonomyNodeSlim implmented to convert a view model object to tax node slim
    /// </summary>
    public interface IConvertToTaxonomyNodeSlim
    {
        /// <summary>
        /// The prefix pair supplies the namespace prefix; extraInfo is optional and defaults to
        /// null.
        /// </summary>
        TaxonomyNodeSlim ToTaxonomyNodeSlim(KeyValuePair<string, string> prefixInfo, string extraInfo = null);
    }
}
