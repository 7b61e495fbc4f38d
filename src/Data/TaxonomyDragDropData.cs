/*
 * Carries a selected taxonomy node together with its hypercubes, dimension references, schema
 * names and custom types as one settable bundle. It holds no logic and checks nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TaxonomyData;

namespace Data
{
    public class TaxonomyDragDropData
    {
        public TaxonomyNode SelectedNode { get; set; }

        public ObservableCollection<HypercubeNode> SelectedTagsHypercubes { get; set; }

        public ObservableCollection<BaseDomainMemberReference> SelectedDimensionReferences { get; set; }

        public string SchemaReference { get; set; }

        public string TaxonomySchemaName { get; set; }

        public List<XbrlCustomType> TaxonomyTypes { get; set; }
    }
}
