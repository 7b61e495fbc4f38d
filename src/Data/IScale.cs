/*
 * A scale with an int Value and two descriptions; ICloneable.Clone returns object, so copies need
 * a cast.
 */
using System;

namespace Data
{
    public interface IScale: ICloneable
    {
        string Description { get; }

        int Value { get; }

        string ShortDescription { get; }
    }
}
