/*
 * Parses date-time values stored either as element text or as a named attribute. It tries the
 * invariant culture first and falls back to the current culture.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

using EnsureThat;

using Services.Serialization.Properties;

namespace Services.Serialization.Readers
{

    internal sealed class DateTimeReader : IDateTimeReader
    {
        public DateTime GetValue(XElement element)
        {
            Ensure.That(element, nameof(element)).IsNotNull();

            return ParseDateTime(element.Value);
        }

        public DateTime GetValue(XElement element, string attributeName)
        {
            Ensure.That(element, nameof(element)).IsNotNull();
            Ensure.That(attributeName, nameof(attributeName)).IsNotNullOrWhiteSpace();

            // The attribute must exist, since its Value is read directly.
            var dateString = element.Attribute(attributeName).Value;

            return ParseDateTime(dateString);
        }

        private DateTime ParseDateTime(string dateString)
        {
            var isParsed = DateTime.TryParse(
                dateString,
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var date);

            // The fallback DateTime.Parse throws FormatException when the current culture cannot
            // read the text either.
            var result = isParsed ? date : DateTime.Parse(dateString);

            // A parse that yields the smallest representable DateTime is treated as invalid rather
            // than returned.
            if (result == DateTime.MinValue)
            {
                throw new InvalidOperationException(Resources.DateIsNotInValidaFormatException);
            }

            return result;
        }
    }
}
