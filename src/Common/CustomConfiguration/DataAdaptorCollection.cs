/*
 * Collection of DataAdaptor elements, written directly as DataAdaptor entries in the basic-map
 * layout and identified by their type name.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public class DataAdaptorCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new DataAdaptorElement();
        }

        /// <summary>
        /// The key is the required typeName attribute, so each entry is identified by type name,
        /// not by assembly.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((DataAdaptorElement) element).TypeName;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "DataAdaptor"; }
        }
    }
}
