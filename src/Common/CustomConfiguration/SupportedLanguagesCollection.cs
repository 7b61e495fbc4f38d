/*
 * Collection of Language elements, written directly as Language entries in the basic-map layout
 * and keyed by each element's name.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public class SupportedLanguagesCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new LanguageElement();
        }

        /// <summary>
        /// Two entries are told apart only by their name attribute.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((LanguageElement)element).Name;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "Language"; }
        }
    }
}
