/*
 * Groups a generic data object with a tag anchor and an anchor index.
 */
namespace Data
{

    public class DataAdaptorConfigurationItem
    {
        public IGenericDataObject DataObject { get; set; }
        public ITagAnchor TagAnchor { get; set; }
        public int AnchorIndex { get; set; }
    }
}
