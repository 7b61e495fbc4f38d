/*
 * Marker attribute; EnumHelper.AsList leaves out enum members carrying it.
 */
namespace Common.Helpers
{
    using System;

    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field)]
    public class IgnoreEnumMemberAttribute : Attribute
    {
    }
}
