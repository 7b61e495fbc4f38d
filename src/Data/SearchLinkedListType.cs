/*
 * Pairs a node path with a flag marking its tag as not usable, both set at construction.
 */
namespace Data
{
    public class SearchLinkedListType
    {
        public SearchLinkedListType(string nodepath, bool tagNotUsable)
        {
            this.NodePath = nodepath;
            this.TagNotUsable = tagNotUsable;
        }

        public string NodePath { get; set; }

        public bool TagNotUsable { get; set; }
    }
}
