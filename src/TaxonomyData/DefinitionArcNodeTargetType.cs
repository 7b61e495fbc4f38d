using Common.Helpers;

namespace TaxonomyData
{
    /// <summary>
    /// Target type of definition arc node
    /// </summary>
    public enum DefinitionArcNodeTargetType
    {
        [IgnoreEnumMember]
        NotSet,

        From,
        To
    }
}
