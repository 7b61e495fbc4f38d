/*
 * Parses text into IComparable values for a data type, using invariant rules, a culture's
 * IFormatProvider, or both combined.
 */
using System;
using Data;
using Data.Enums;

namespace Services.Contracts
{
    public interface IValueParsingService
    {
        /// <summary>
        /// IComparable lets callers order parsed values without knowing their concrete type.
        /// </summary>
        IComparable TryParseInvariantValue(string text, string baseType);
 
        IComparable TryParseCulturedValue(string value, string baseType, IFormatProvider formatProvider);

        /// <summary>
        /// This overload names the type by taxonomy id and data type; the one below uses a base
        /// type name.
        /// </summary>
        IComparable TryParseCulturedOrInvariantValue (
            string text,
            string taxonomyId,
            string dataType,
            IFormatProvider formatProvider);

        IComparable TryParseCulturedOrInvariantValue(string text, string baseType, IFormatProvider formatProvider);
    }
}
