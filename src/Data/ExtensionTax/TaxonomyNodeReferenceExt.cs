namespace Data.ExtensionTax
{
    /// <summary>
    /// A core taxonomy element, by name and core section, that an extension section takes in.
    /// </summary>
    public class TaxonomyNodeReferenceExt
    {
        public TaxonomyNodeReferenceExt(string coreSectionCode, string name, bool shouldUseIfProfitOrLossCombined)
        {
            CoreSectionCode = coreSectionCode;
            Name = name;
            ShouldUseIfProfitOrLossCombined = shouldUseIfProfitOrLossCombined;
        }

        public string CoreSectionCode { get; }

        public string Name { get; }

        /// <summary>
        /// Whether the reference is carried into the combined section when profit or loss is not
        /// disclosed separately.
        /// </summary>
        public bool ShouldUseIfProfitOrLossCombined { get; }
    }
}
