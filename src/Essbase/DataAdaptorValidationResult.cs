/*
 * Carries the outcome of checking a data adaptor: a validity flag plus a list of dimension error
 * messages.
 */
using System.Collections.Generic;

namespace Essbase
{
    public class DataAdaptorValidationResult
    {
        public DataAdaptorValidationResult()
        {
        }
        
        public bool IsValid { get; set; }
        
        public ICollection<string> DimensionErrors { get; } = new List<string>();
    }
}
