namespace Validation.Taxonomy.DpmRuleExplosion
{
    /// <summary>
    /// Expands an expression once for each sheet of the Z axis.
    /// </summary>
    internal interface IZAxisExpressionExploder : ISingleAxisExpressionExploder
    {
    }
}
