/*
 * Collection of Theme elements keyed by type name, written directly as Theme entries in the
 * basic-map layout. Add lets code build the collection as well as reading it from configuration.
 */
using System.Configuration;

namespace Common.CustomConfiguration
{
    public class ThemeCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Delegates to BaseAdd, which uses GetElementKey, so the added theme is keyed by its
        /// TypeName.
        /// </summary>
        public void Add(ThemeElement theme)
        {
            BaseAdd(theme);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ThemeElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ThemeElement) element).TypeName;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "Theme"; }
        }
    }
}
