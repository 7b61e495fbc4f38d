/*
 * Holds .NET type names as strings, plus two lookup sets that classify a type name as numeric or
 * integral; both sets ignore case, so "system.int32" matches Int32.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public static class BaseTypes
    {
        public const string Int64 = "System.Int64";

        public const string UInt64 = "System.UInt64";

        public const string Integer = "System.Integer";

        public const string Int32 = "System.Int32";

        public const string UInt32 = "System.UInt32";

        public const string Int16 = "System.Int16";

        public const string Uint16 = "System.UInt16";

        public const string Byte = "System.Byte";

        public const string SByte = "System.SByte";

        public const string Decimal = "System.Decimal";

        public const string Single = "System.Single";

        public const string Double = "System.Double";

        public const string Boolean = "System.Boolean";

        public const string String = "System.String";

        public const string DateTime = "System.DateTime";

        public const string Uri = "System.Uri";

        /// <summary>
        /// This is not a System type name and belongs to neither set below.
        /// </summary>
        public const string QName = "Data.QName";

        /// <summary>
        /// Holds twelve names: every integer name plus Decimal, Single and Double. Boolean, String,
        /// DateTime, Uri and QName are absent, so they test as non-numeric.
        /// </summary>
        public static readonly ISet<string> NumericTypes = new HashSet<string>(new[]
        {
            Int64,
            UInt64,
            Integer,
            Int32,
            UInt32,
            Int16,
            Uint16,
            Byte,
            SByte,
            Decimal,
            Single,
            Double
        }, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Holds the nine integer names only, a subset of NumericTypes without Decimal, Single and
        /// Double, so "System.Double" is numeric but not integral.
        /// </summary>
        public static readonly ISet<string> IntegerTypes = new HashSet<string>(new[]
        {
            Int64,
            UInt64,
            Integer,
            Int32,
            UInt32,
            Int16,
            Uint16,
            Byte,
            SByte
        }, StringComparer.OrdinalIgnoreCase);
    }
}
