// Stands in for EnsureThat (not served by any registry here): the parameter hints the parts put on
// checked parameters. They carry no behaviour.
using System;

namespace EnsureThat.Hints
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ValidatedNotNullAttribute : Attribute
    {
    }
}
