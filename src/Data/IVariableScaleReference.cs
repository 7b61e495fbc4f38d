/*
 * Adds a Guid Id, and its settable Value hides the read-only IScale.Value.
 */
using System;

namespace Data
{
    public interface IVariableScaleReference : IScale
    {
        Guid Id { get; }
        new int Value { get; set; }
    }
}
