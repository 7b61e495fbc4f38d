/*
 * Root of every filter type, holding only the IsComplement flag. Its XmlInclude list names the
 * intermediate bases and the direct subclasses, so XmlSerializer can write any of them where a
 * property is declared as FilterBase.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace ValidationRules.Models.Filters.BaseFilters
{
    [XmlInclude(typeof(CoveringFilterBase))]
    [XmlInclude(typeof(ContainerFilterBase))]
    [XmlInclude(typeof(GeneralFilter))]
    [XmlInclude(typeof(FilingIndicatorsFilter))]
    [XmlInclude(typeof(PivotVariableFilter))]
    [XmlInclude(typeof(AnyFilingIndicatorFilter))]
    [XmlInclude(typeof(RcCodeFilter))]
    [XmlInclude(typeof(HypercubeFilter))]
    public abstract class FilterBase
    {
        protected FilterBase()
        {
        }

        protected FilterBase(bool isComplement)
        {
            IsComplement = isComplement;
        }


        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsComplement { get; set; }
    }
}
