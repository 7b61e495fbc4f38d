/*
 * Holds whether a data adaptor check passed, plus the dimension error messages collected.
 */
using System.Collections.Generic;

namespace OneStream.Models
{
    public class DataAdaptorValidationResult
    {
        public bool IsValid { get; set; }

        public ICollection<string> DimensionErrors { get; } = new List<string>();
    }
}
