/*
 * Makes sure the data types of the given tag anchors are valid, returning nothing.
 */
using Data;
using System.Collections.Generic;

namespace Services.Contracts.Tagging
{
    public interface ITagDataComplexTypeResolver
    {
        void EnsureAnchorDataTypesAreValid(IEnumerable<ITagAnchor> anchors);
    }
}
