/*
 * Constraint type name strings: one for a concept and one for a typed dimension.
 */
#region Usings

using System.Xml.Serialization;

#endregion

namespace Common.Constants
{
    public static class ConstraintsTypeNames
    {
        public const string Concept = "concept";
        public const string TypedDimension = "typed-dimension";
    }
}
