// Stands in for Modules.Interception's DoNotDelegate attribute: a marker that keeps a type out of
// interception. Nothing intercepts here, so it only marks.
using System;

namespace Modules.Interception
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class DoNotDelegateAttribute : Attribute
    {
    }
}
