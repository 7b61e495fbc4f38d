/*
 * Defines six fixed Scale instances, each pairing an integer Value with a long and a short
 * description taken from resources, and looks them up by number or by numeric string. The static
 * constructor builds all six and the ordered default list before any static member is read, so
 * GetScale and the static properties never see them unset. Any lookup that matches nothing falls
 * back to Thousands. Scales compare by Description and Value, and Clone returns the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    using Properties;

    public sealed class Scale : IScale, ICloneable
    {
        private static IReadOnlyList<Scale> _defaultScalesList;

        static Scale()
        {
            InitializeScales();
        }

        public Scale(int value, string description, string shortDescription)
        {
            Value = value;
            Description = description;
            ShortDescription = shortDescription;
        }

        /// <summary>
        /// Each static property is assigned here first. The default list is built last because it
        /// reads those properties, so moving it earlier would fill it with nulls.
        /// </summary>
        private static void InitializeScales()
        {
            const int thousandsValue = 3;
            var shortDescription = Resources.ScaleThousandsShortDescription;
            Thousands = new Scale(thousandsValue, Resources.ScaleThousandsDescription, shortDescription);
            const int millionsValue = 6;
            shortDescription = Resources.ScaleMillionsShortDescription;
            Millions = new Scale(millionsValue, Resources.ScaleMillionsDescription, shortDescription);
            const int absoluteValue = 0;
            shortDescription = Resources.ScaleAbsoluteShortDescription;
            Absolute = new Scale(absoluteValue, Resources.ScaleAbsoluteDescription, shortDescription);
            const int hundrethValue = -2;
            shortDescription = Resources.ScaleHundrethsShortDescription;
            Hundredths = new Scale(hundrethValue, Resources.ScaleHundrethsDescription, shortDescription);
            const int billionsValue = 9;
            shortDescription = Resources.ScaleShortScaleBillionsShortDescription;
            Billions = new Scale(billionsValue, Resources.ScaleShortScaleBillionsDescription, shortDescription);
            const int trillionssValue = 12;
            shortDescription = Resources.ScaleShortScaleTrillionsShortDescription;
            Trillions = new Scale(trillionssValue, Resources.ScaleShortScaleTrillionsDescription, shortDescription);

            // The list is in ascending Value order: -2, 0, 3, 6, 9, 12.
            _defaultScalesList = new List<Scale> { Hundredths, Absolute, Thousands, Millions, Billions, Trillions };
        }

        public string Description { get; }

        public int Value { get; }

        public string ShortDescription { get; }

        public static IReadOnlyList<Scale> GetDefaultScales()
        {
            return _defaultScalesList;
        }
        public static Scale GetScale(int value)
        {
            // Returns the first default scale whose Value matches, or Thousands when none does:
            // GetScale(6) gives Millions and GetScale(5) gives Thousands.
            return _defaultScalesList.Where(scale => scale.Value == value).DefaultIfEmpty(Thousands).First();
        }

        public static Scale GetScale(string value)
        {
            // Text that does not parse as an int, such as "abc" or null, yields Thousands. "-2"
            // parses and resolves to Hundredths through the int overload.
            return !int.TryParse(value, out var valueInt) ? Thousands : GetScale(valueInt);
        }

        public static Scale Thousands { get; private set; }
        public static Scale Millions { get; private set; }
        public static Scale Absolute { get; private set; }
        public static Scale Hundredths { get; private set; }
        public static Scale Billions { get; private set; }
        public static Scale Trillions { get; private set; }

        #region Cloning

        /// <summary>
        /// Returns this instance, not a copy; all instance properties are get-only, so callers
        /// share it.
        /// </summary>
        public object Clone()
        {
            return this;
        }

        #endregion Cloning

        #region Equals & Hash code

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal scales hash alike.
            return ((((17 * 23) + Description.GetHashCode()) * 23) + Value.GetHashCode());
        }

        public override bool Equals(object obj)
        {
            var input = obj as Scale;
            return (input != null) && this.Equals(input);
        }

        #endregion
        #region Helpers

        public override string ToString()
        {
            return Description;
        }
        bool Equals(Scale other)
        {
            return other == null ? false : (Description == other.Description && Value == other.Value);
        }
        #endregion Helpers
    }
}
