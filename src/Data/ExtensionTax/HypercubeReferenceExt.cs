namespace Data.ExtensionTax
{
    /// <summary>
    /// A core taxonomy hypercube, by name and core section, that an extension section takes in.
    /// </summary>
    public sealed class HypercubeReferenceExt : TaxonomyNodeReferenceExt
    {
        public HypercubeReferenceExt(string coreSectionCode, string name, bool shouldUseIfProfitOrLossCombined)
            : base(coreSectionCode, name, shouldUseIfProfitOrLossCombined)
        {
        }
    }
}
