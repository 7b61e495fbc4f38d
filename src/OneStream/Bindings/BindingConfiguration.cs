/*
 * Root object for the bindings XML file, where each Binding element becomes one entry of Bindings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace OneStream.Bindings
{
    public sealed class BindingConfiguration
    {
        [XmlElement("Binding")]
        public List<OneStreamBinding> Bindings { get; set; } = new List<OneStreamBinding>();
    }
}
