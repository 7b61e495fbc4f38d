using System;
using Xunit;

namespace GalveRia.Tests
{
    /// <summary>
    /// A test that reaches a class Mono can't load (one whose members name WPF types, which Mono
    /// has no assembly for): it runs on Windows and is reported skipped under Mono.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                Skip = "Needs WPF (Windows only).";
            }
        }
    }
}
