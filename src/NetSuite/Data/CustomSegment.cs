/*
 * Describes one custom segment: its label, its two ids and the list of cached member items that
 * belong to it.
 */
using System.Collections.Generic;
using NetSuite.Helpers;

namespace NetSuite.Data
{
    public class CustomSegment
    {
        public CustomSegment()
        {

        }

        public string Label { get; set; }
        public string Id { get; set; }
        public string ScriptId { get; set; }
        public List<NetSuiteMetadataCacheItem> Values { get; set; }
    }
}
