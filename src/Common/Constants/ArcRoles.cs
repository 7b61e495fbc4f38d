namespace Common.Constants
{
    /// <summary>
    ///  Arcrole constants
    ///  https://www.esma.europa.eu/sites/default/files/library/esef_technical_implementation_and_collection_of_informational_requirements.pdf
    /// </summary>
    public static class ArcRoles
    {
        /// <summary>
        /// Parent-Child for the Presentation and the Calculation linkbase
        /// </summary>
        public const string ParentChild = "http://www.xbrl.org/2003/arcrole/parent-child";

        /// <summary>
        /// Summation-item for the Calculation linkbase
        /// </summary>
        public const string SummationItem = "http://www.xbrl.org/2003/arcrole/summation-item";

        /// <summary>
        /// Concept-label for Standard label and Terse in the Label linkbase
        /// </summary>
        public const string ConceptLabel = "http://www.xbrl.org/2003/arcrole/concept-label";

        /// <summary>
        /// All for the Definition linkbase
        /// </summary>
        public const string All = "http://xbrl.org/int/dim/arcrole/all";

        /// <summary>
        /// Hypercube-dimension for the Definition linkbase
        /// </summary>
        public const string HypercubeDimension = "http://xbrl.org/int/dim/arcrole/hypercube-dimension";

        /// <summary>
        /// Dimension-domain for the Definition linkbase
        /// </summary>
        public const string DimensionDomain = "http://xbrl.org/int/dim/arcrole/dimension-domain";

        /// <summary>
        /// Domain-member for the Definition linkbase
        /// </summary>
        public const string DomainMember = "http://xbrl.org/int/dim/arcrole/domain-member";

        /// <summary>
        /// Dimension-default for the Definition linkbase
        /// </summary>
        public const string DimensionDefault = "http://xbrl.org/int/dim/arcrole/dimension-default";

        /// <summary>
        /// 'wider-narrower' for the Definition linkbase
        /// </summary>
        public const string WiderNarrower = "http://www.esma.europa.eu/xbrl/esef/arcrole/wider-narrower";

    }
}
