/*
 * Contract for turning one automatic-include entry into a tag, either alone or paired with an
 * anchor that holds it.
 */
using Data;
using System;

namespace Services.AutomaticIncludes
{
    internal interface ITagAutomaticIncludesFactory
    {
        (ITagAnchor Anchor, IXbrlTag Tag) CreateTagAnchorWithTagFromAutomaticInclude(AutomaticInclude include, ApplicationTaxonomy taxonomy,
            IRatDocument exportDocument);
        /// <summary>
        /// Builds only the tag; no anchor is created or linked.
        /// </summary>
        IXbrlTag CreateTagFromAutomaticInclude(AutomaticInclude include, ApplicationTaxonomy taxonomy,
            IRatDocument exportDocument);
    }
}
