/*
 * Names XBRL item types by their prefixed text and sorts a type name into decimal-based, date,
 * string-based, monetary, fraction or percent; it also picks a default date format for date types.
 * Every check is an exact, case-sensitive match on the full text with its prefix, so
 * "monetaryItemType" or "XBRLI:monetaryItemType" matches nothing. A name can fall in more than one
 * group: Percent is both decimal-based and percent-based, and Monetary is both decimal-based and
 * monetary. Boolean and Base64BinaryItem fall in none of the sets.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class XbrliItemTypeNames
    {
        public const string Monetary = "xbrli:monetaryItemType";

        /// <summary>
        /// Fraction is in none of the sets, so IsDecimalBased returns false for it; only
        /// IsFractionBased recognises it.
        /// </summary>
        public const string Fraction = "xbrli:fractionItemType";

        public const string Date = "xbrli:dateItemType";

        public const string Boolean = "xbrli:booleanItemType";

        public const string DecimalBase = "xs:decimal";

        public const string Decimal = "xbrli:decimalItemType";

        public const string Byte = "xbrli:byteItemType";

        public const string Integer = "xbrli:integerItemType";

        public const string Int = "xbrli:intItemType";

        public const string Long = "xbrli:longItemType";

        public const string Short = "xbrli:shortItemType";

        public const string UnsignedByte = "xbrli:unsignedByteItemType";

        public const string UnsignedInt = "xbrli:unsignedIntItemType";

        public const string UnsignedLong = "xbrli:unsignedLongItemType";

        public const string UnsignedShort = "xbrli:unsignedShortItemType";

        public const string NegativeInteger = "xbrli:negativeIntegerItemType";

        public const string PositiveInteger = "xbrli:positiveIntegerItemType";

        public const string NonNegativeInteger = "xbrli:nonNegativeIntegerItemType";

        public const string NonPositiveInteger = "xbrli:nonPositiveIntegerItemType";

        public const string Pure = "xbrli:pureItemType";

        public const string Shares = "xbrli:sharesItemType";

        public const string Percent = "num:percentItemType";

        public const string PerShare = "num:perShareItemType";

        public const string Area = "num:areaItemType";

        public const string Volume = "num:volumeItemType";

        public const string Mass = "num:massItemType";

        public const string Weight = "num:weightItemType";

        public const string Energy = "num:energyItemType";

        public const string Power = "num:powerItemType";

        public const string Length = "num:lengthItemType";

        public const string DateTime = "xbrli:dateTimeItemType";

        public const string Day = "xbrli:gDayItemType";

        public const string MonthDay = "xbrli:gMonthDayItemType";

        public const string Month = "xbrli:gMonthItemType";

        public const string Year = "xbrli:gYearItemType";

        public const string YearMonth = "xbrli:gYearMonthItemType";

        public const string StringBase = "xs:string";

        public const string String = "xbrli:stringItemType";

        public const string NormalizedString = "xbrli:normalizedStringItemType";

        public const string Token = "xbrli:tokenItemType";

        public const string Language = "xbrli:languageItemType";

        public const string Name = "xbrli:NameItemType";

        public const string NcName = "xbrli:NCNameItemType";

        public const string DomainItem = "nonnum:domainItemType";

        public const string EscapedItem = "nonnum:escapedItemType";

        public const string XmlNodesItem = "nonnum:xmlNodesItemType";

        public const string XmlItem = "nonnum:xmlItemType";

        public const string TextBlock = "nonnum:textBlockItemType";

        public const string Base64BinaryItem = "xbrli:base64BinaryItemType";

        /// <summary>
        /// Holds the xs:decimal base type, every integer variant, Monetary, Pure, Shares and all
        /// the num: unit types.
        /// </summary>
        private static readonly ISet<string> DecimalBasedTypes = new HashSet<string>(new[]
        {
            DecimalBase, Decimal, Byte, Integer, Int, Long, Short, UnsignedByte, UnsignedInt, UnsignedLong, UnsignedShort, NegativeInteger, PositiveInteger, NonNegativeInteger, NonPositiveInteger, Monetary, Pure, Shares, Percent, PerShare, Area, Volume, Mass, Weight, Energy, Power, Length
        });

        /// <summary>
        /// Holds Date, DateTime and the five partial Gregorian types Day, MonthDay, Month, Year and
        /// YearMonth.
        /// </summary>
        private static readonly ISet<string> DateTypes = new HashSet<string>
        {
            Date,
            DateTime,
            Day,
            MonthDay,
            Month,
            Year,
            YearMonth
        };

        /// <summary>
        /// Holds the xs:string base type, every xbrli string type and all the nonnum: types,
        /// including domain, escaped, XML and text block items.
        /// </summary>
        private static readonly ISet<string> StringBasedTypes = new HashSet<string>(new[]
        {
            StringBase, String, NormalizedString, Token, Language, Name, NcName, DomainItem, EscapedItem, XmlNodesItem, XmlItem, TextBlock
        });

        /// <summary>
        /// A null name returns false rather than throwing, because HashSet&lt;string&gt; accepts
        /// null lookups.
        /// </summary>
        public static bool IsDecimalBased(string typeName) => DecimalBasedTypes.Contains(typeName);

        public static bool IsMonetaryBased(string typeName) => typeName == Monetary;

        public static bool IsFractionBased(string typeName) => typeName == Fraction;

        public static bool IsPercentBased(string typeName) => typeName == Percent;

        public static bool IsDateType(string typeName) => DateTypes.Contains(typeName);

        /// <summary>
        /// Partial date types get their own pattern: gYearMonthItemType gives "yyyy-MM" and
        /// gDayItemType gives "dd". Date, DateTime and any other or unknown name, null included,
        /// fall back to "yyyy-MM-dd", so DateTime gets no time part.
        /// </summary>
        public static string GetDateDefaultFormat(string xbrlType) => xbrlType switch
        {
            Day => "dd",
            MonthDay => "MM-dd",
            Month => "MM",
            Year => "yyyy",
            YearMonth => "yyyy-MM",
            _ => "yyyy-MM-dd"
        };

        public static bool IsStringBased(string typeName) => StringBasedTypes.Contains(typeName);
    }
}
