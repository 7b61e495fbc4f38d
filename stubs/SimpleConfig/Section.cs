// Stands in for SimpleConfig's section handler (the library is not served by any registry here):
// a configuration file names it as "SimpleConfig.Section, SimpleConfig" for each section that
// Configuration.Load reads; it hands the section's XML on as it is.
using System.Configuration;
using System.Xml;

namespace SimpleConfig
{
    public class Section : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            return section;
        }
    }
}
