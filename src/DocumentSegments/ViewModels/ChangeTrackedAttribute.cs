using System;

namespace DocumentSegments.ViewModels
{
    /// <summary>
    /// Marks a view model property whose changes take part in change tracking.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class ChangeTrackedAttribute : Attribute
    {
    }
}
