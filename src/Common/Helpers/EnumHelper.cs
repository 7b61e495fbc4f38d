/*
 * Enum helpers for Description attribute text, value lists with or without members marked
 * IgnoreEnumMember, flag splitting and case-insensitive parsing. All attribute checks go through
 * TryGetAttribute, which yields an empty option instead of throwing when nothing is found.
 */
namespace Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Common.Extensions;
    using SuccincT.Functional;
    using SuccincT.Options;

    public static class EnumHelper
    {
        public static string GetDescription(this Enum enumMember)
        {
            return TryGetAttribute<DescriptionAttribute>(enumMember).MatchResult(da => da.Description, enumMember.ToString);
        }

        public static IList<T> AsList<T>() where T : Enum =>
            GetValues<T>().Into(GetNonIgnoredEnumMembers).ToList();

        public static IReadOnlyCollection<T> GetValues<T>() where T : Enum =>
            GetEnumMembers<T>(typeof(T)).ToReadOnly();

        public static IReadOnlyCollection<Enum> GetValues(Type enumType) =>
            GetEnumMembers<Enum>(enumType).ToReadOnly();

        /// <summary>
        /// Matching ignores case and also accepts numeric text. When parsing fails the result is
        /// default(T), the zero value, whether or not T defines it.
        /// </summary>
        public static T ToEnum<T>(this string value) where T : struct, IConvertible =>
            Enum.TryParse(value, true, out T resultEnum) ? resultEnum : default(T);

        /// <summary>
        /// Yields every defined member whose bits are all set in value. With Read=1, Write=2 and
        /// ReadWrite=3, the value 3 gives all three, and a zero member always matches.
        /// </summary>
        public static IEnumerable<Enum> GetFlags(this Enum value) =>
            Enum.GetValues(value.GetType()).Cast<Enum>().Where(value.HasFlag);

        public static T ToEnumUnsafely<T>(this string value) where T : Enum => (T) Enum.Parse(typeof(T), value, true);

        private static Option<TAttribute> TryGetAttribute<TAttribute>(Enum enumMember) where TAttribute : Attribute
        {
            // Finds the field named by ToString. An undefined or combined flags value names no
            // field, so the option is empty and GetDescription falls back to ToString.
            return enumMember.GetType().GetMember(enumMember.ToString()).TryFirst()
                .FastMap(mi => mi.GetCustomAttributes(typeof(TAttribute), false))
                .FastMap(attrs => attrs.Cast<TAttribute>().TryFirst());
        }

        private static IEnumerable<T> GetEnumMembers<T>(Type enumType) where T : Enum =>
            Enum.GetValues(enumType).Cast<T>();

        private static IEnumerable<T> GetNonIgnoredEnumMembers<T>(IEnumerable<T> enumMembers) where T : Enum =>
            enumMembers.Where(em => !TryGetAttribute<IgnoreEnumMemberAttribute>(em).HasValue);
    }
}
