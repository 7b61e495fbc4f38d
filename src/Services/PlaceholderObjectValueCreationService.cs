/*
 * Produces placeholder values for tagged items, either a fixed default or a random one, chosen by
 * the data type the validation service reports for an XBRL type name in a taxonomy. Random numbers
 * follow the .NET base type recorded in the taxonomy for that name. Enumeration and QName values
 * come from the members the validation service lists. All use of the shared Random happens under
 * one lock taken in GetRandomValue.
 */
using System;
using System.Linq;
using System.Globalization;

using EnsureThat;

using Common.Extensions;
using Data;
using Data.Enums;
using Services.Contracts;
using Services.Contracts.Validation;
using Services.Properties;

using TaxonomyData;

namespace Services
{
    internal sealed class PlaceholderObjectValueCreationService : IPlaceholderObjectValueCreationService
    {
        /// <summary>
        /// Bounds the random values: integer types fall in -1,000,000..1,000,000, unsigned ones in
        /// 0..1,000,000, and floating types in [-1,000,000, 1,000,000).
        /// </summary>
        private const int MaxRandomNumber = 1000000;
        private readonly IValidationService _validationService;
        /// <summary>
        /// Guards _random, since System.Random is not safe for concurrent use; GetDefaultValue
        /// never touches _random and takes no lock.
        /// </summary>
        private readonly object _randomLockObject = new object();
        private readonly Random _random = new Random();

        public PlaceholderObjectValueCreationService(IValidationService validationService)
        {
            Ensure.That(validationService, nameof(validationService)).IsNotNull();

            _validationService = validationService;
        }

        public string GetDefaultValue(string xbrlTypeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode)
        {
            var dataType = _validationService.GetTagDataType(xbrlTypeName, taxonomy);
            switch (dataType)
            {
                case DataType.Numeric:
                    // Gives "0" for every numeric type, whatever the current culture.
                    return 0.0.ToString(CultureInfo.InvariantCulture);
                case DataType.Date:
                    // January 1st of the current local year.
                    return new DateTime(DateTime.Now.Year, 1, 1).ToShortDateString(CultureInfo.InvariantCulture);
                case DataType.Enumeration:
                case DataType.QName:
                    return GetDefaultEnumerationValue(xbrlTypeName, taxonomy, elementName, isDpmMode);
                default:
                    return Resources.PlaceholderObjectCreationServiceDefaultText;
            }
        }

        public string GetRandomValue(string xbrlTypeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode)
        {
            var dataType = _validationService.GetTagDataType(xbrlTypeName, taxonomy);

            string result;
            //We expect this to be called from multithreaded code so make sure we synchronize our use of _random.
            //This isn't very good for code that calls us from a tight loop, but currently GetRandomValue is always
            //mapped to a UI action and it should be all right.
            lock (_randomLockObject)
            {
                switch (dataType)
                {
                    case DataType.Numeric:
                        // Runs inside the lock because GetRandomNumber draws from _random.
                        result = GetRandomNumber(taxonomy, xbrlTypeName).NumberToString(CultureInfo.InvariantCulture);
                        break;
                    case DataType.Date:
                        var today = DateTime.Today;

                        // Generate a random date in the range -29...+30 days from today
                        result = today.AddDays(_random.Next(-29, 30)).ToShortDateString(CultureInfo.InvariantCulture);
                        break;
                    case DataType.Enumeration:
                    case DataType.QName:
                        // Also inside the lock, since picking among several members draws from
                        // _random.
                        result = GetRandomEnumerationValue(xbrlTypeName, taxonomy, elementName, isDpmMode);
                        break;
                    case DataType.Text:
                        // Text and any unlisted type both get the random text part followed by a
                        // number from 0 to 999.
                        result = Resources.PlaceholderObjectCreationServiceRandomTextPart + _random.Next(1000);
                        break;
                    default:
                        result = Resources.PlaceholderObjectCreationServiceRandomTextPart + _random.Next(1000);
                        break;
                }
            }

            return result;
        }

        private string GetDefaultEnumerationValue(string xbrlTypeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode)
        {
            var enumerationMembers = _validationService.GetEnumerationMembers(xbrlTypeName, taxonomy, elementName, isDpmMode);
            var defaultEmptyValue = isDpmMode ? string.Empty : Resources.PlaceholderObjectCreationServiceDefaultText;
            // Takes the second member when there are at least two, so members [a, b, c] give b.
            // With zero or one member the result is the placeholder text, or an empty string in
            // DPM mode, and a single member is not returned.
            return enumerationMembers.Count <= 1 ? defaultEmptyValue : enumerationMembers[1].Value;
        }

        private IComparable GetRandomNumber(ApplicationTaxonomy taxonomy, string xbrlTypeName)
        {
            string baseType = GetBaseType(taxonomy, xbrlTypeName);

            switch (baseType)
            {
                case "System.Int64":
                case "System.Integer":
                case "System.Int32":
                    // The upper bound of Next is exclusive, hence the + 1, which makes the range
                    // -1,000,000 to 1,000,000 inclusive.
                    return _random.Next(-1 * MaxRandomNumber, MaxRandomNumber + 1);
                case "System.UInt64":
                case "System.UInt32":
                    return _random.Next(MaxRandomNumber + 1);
                case "System.Int16":
                    // Covers the full Int16 range, -32,768..32,767, again by adding one to the
                    // exclusive upper bound.
                    return _random.Next(Int16.MinValue, Int16.MaxValue + 1);
                case "System.UInt16":
                    return _random.Next(UInt16.MinValue, UInt16.MaxValue + 1);
                case "System.Byte":
                    return _random.Next(Byte.MinValue, Byte.MaxValue + 1);
                case "System.SByte":
                    return _random.Next(SByte.MinValue, SByte.MaxValue + 1);
                case "System.Decimal":
                    // The cast applies to NextDouble only, so the rest is decimal arithmetic; a
                    // draw of 0.25 gives 0.25 * 2,000,000 - 1,000,000 = -500,000.
                    return (decimal) _random.NextDouble() * 2 * MaxRandomNumber - MaxRandomNumber;
                case "System.Single":
                    return (float) (_random.NextDouble() * 2 * MaxRandomNumber - MaxRandomNumber);
                case "System.Double":
                    return _random.NextDouble() * 2 * MaxRandomNumber - MaxRandomNumber;
                default:
                    // Also reached when the taxonomy has no type of that name, because baseType is
                    // then null and the message shows empty quotes.
                    throw new ArgumentException("Unknown base type '" + baseType + "'");
            }
        }

        private static string GetBaseType(ApplicationTaxonomy taxonomy, string xbrlTypeName)
        {
            // Only the first type with this name counts, and when there is none the result is
            // null.
            return taxonomy.GetTypesByName(xbrlTypeName).FirstOrDefault()?.BaseType;
        }

        private string GetRandomEnumerationValue(string xbrlTypeName, ApplicationTaxonomy taxonomy, string elementName, bool isDpmMode)
        {
            var enumerationMembers = _validationService.GetEnumerationMembers(xbrlTypeName, taxonomy, elementName, isDpmMode);
            // With one member that member is returned; an empty list gives a placeholder text,
            // empty in DPM mode.
            return enumerationMembers.Count == 0 ? (isDpmMode ? string.Empty : Resources.PlaceholderObjectCreationServiceDefaultText)
                : enumerationMembers.Count == 1 ? enumerationMembers[0].Value : GetNonEmptyRandomEnumerationValue(enumerationMembers);
        }

        private string GetNonEmptyRandomEnumerationValue(System.Collections.Generic.IReadOnlyList<EnumMember> enumerationMembers)
        {
            // Next(1, Count) never returns index 0 or Count, so with four members it picks index
            // 1, 2 or 3.
            return enumerationMembers[_random.Next(1, enumerationMembers.Count())].Value;
        }
    }
}
