/*
 * Supplies the taxonomy-node tree for data tags and their icon and type names, and builds a data
 * object for a tag from its type, text and tagging context.
 */
using System.Collections.Generic;
using TaxonomyData;

namespace Data
{
    public interface IDataTagProvider
    {
        List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, bool refreshData);

        string GetTypeIcon(string typeName);

        string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName);

        IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue);
    }
}
