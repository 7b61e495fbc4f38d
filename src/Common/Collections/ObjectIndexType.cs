/*
 * Kinds of index: Dictionary, one item per key, or Lookup, several items per key.
 */
#region Usings

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

#endregion

namespace Common.Collections
{
    public enum ObjectIndexType
    {
        Dictionary,
        Lookup
    }
}
