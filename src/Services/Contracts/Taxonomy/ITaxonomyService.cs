using System;
using System.Collections.Generic;
using DataAdaptors.Common.Contracts;
using Data;
using Data.Interfaces;
using SuccincT.Functional;
using TaxonomyData;
using TaxonomyData.Enums;

namespace Services.Contracts.Taxonomy
{
    /// <summary>
    /// Central taxonomy service: loading, configuration, types and tag lookups.
    /// </summary>
    public interface ITaxonomyService
    {
        /// <summary>
        /// Call this before the other members of the service.
        /// </summary>
        void Initialise();

        /// <summary>
        /// When clearExistingTaxonomies is true, taxonomies that are already loaded are discarded
        /// first.
        /// </summary>
        List<ApplicationTaxonomy> LoadTaxonomies (List<ITaxonomyIdentifier> taxonomyIds, bool clearExistingTaxonomies);

        /// <summary>
        /// Overload that scopes loading to an authority.
        /// </summary>
        List<ApplicationTaxonomy> LoadTaxonomies(List<ITaxonomyIdentifier> list, bool clearExistingTaxonomies, string authorityId);

        IEnumerable<Country> GetCountries();
        
        /// <summary>
        /// When dpmOnly is true, the configuration is limited to DPM taxonomies.
        /// </summary>
        TaxonomySelectorItem GetTaxonomyConfiguration(bool dpmOnly);
        // Gets the master list of all taxonomies configured in RAT. 
        TaxonomySelectorItem GetRawTaxonomyConfiguration();

        /// <summary>
        /// The default empty authority means no authority is given.
        /// </summary>
        bool IsTaxonomyLoaded(ITaxonomyIdentifier taxonomyIdentifier, string authorityId = "");
        ApplicationTaxonomy GetTaxonomy(string taxonomyId);

        /// <summary>
        /// raiseEventOnLoad controls whether loading notifies listeners.
        /// </summary>
        ApplicationTaxonomy GetTaxonomy(ITaxonomyIdentifier taxonomyId, bool raiseEventOnLoad);

        /// <summary>
        /// Get a loaded taxonomy, set the DPM mode and raise the event that a taxonomy has been loaded
        /// to trigger the update of any document that has been loaded
        /// </summary>
        /// <param name="taxonomyId"></param>
        /// <param name="authorityId"></param>
        /// <param name="raiseEventOnLoad"></param>
        /// <param name="clearDPMCache"></param>
        /// <returns></returns>
        ApplicationTaxonomy GetTaxonomy(string taxonomyId, string authorityId, bool raiseEventOnLoad, bool clearDPMCache=true);

        /// <summary>
        /// Looks up a type definition by name.
        /// </summary>
        XbrlCustomType GetTypeDefinition(string typeName);
        /// <summary>
        /// Raised when taxonomy loading completes.
        /// </summary>
        event EventHandler<EventArgs> EndLoadingTaxonomy;
        /// <summary>
        /// Lets the UI process pending messages while long operations run.
        /// </summary>
        event EventHandler<EventArgs> ForceUiPump;
        
        List<XbrlCustomType> GetBaseTypes();

        IReadOnlyCollection<XbrlCustomType> GetTypesFromTaxonomyByXbrlType(string typeName);
        List<ApplicationTaxonomy> GetLoadedTaxonomies ();
        /// <summary>
        /// Resolves the typed domain definition for a typed dimension node in the given taxonomy.
        /// </summary>
        ITypedDomainItem GetTypedDomainDefinition (string taxonomyId, TypedDimensionNode typedDimensionNode);

        /// <summary>
        /// refreshData forces the hierarchy to be rebuilt.
        /// </summary>
        TaxonomyNodeSlim GetDataTagHierarchy (IRatDocument document, bool refreshData);

        /// <summary>
        ///  Returns the type information for tags
        ///  Used to determine if the node selected in the DataTag tree can be tagged or not
        /// </summary>
        /// <param name="document"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        string GetDataTagTypeIcon (IRatDocument document, string typeName);

        /// <summary>
        /// Decides whether nodes of this type name can be tagged.
        /// </summary>
        bool IsDataTagType (IRatDocument document, string taxonomyNodeTypeName);

        /// <summary>
        /// Used to determine the actual Xbrl Type is a tag.
        /// This method is for tagging purposes only and covers the cases where the type of tag is determined
        /// not strictly from the Taxonomy.  e.g Inset Data Tags
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataObject"></param>
        /// <param name="taxonomyNodeTypeName"></param>
        /// <returns></returns>
        string GetDataTagActualType(IRatDocument document, IGenericDataObject dataObject, string taxonomyNodeTypeName);
        /// <summary>
        /// updateValue decides whether the object's value is refreshed from text.
        /// </summary>
        IGenericDataObject GetDataTagDataObject(string type, string text, NumericTypeEnum numericType, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, bool updateValue);

        /// <summary>
        /// Try prefix: the result can be missing when no XBRL type is found.
        /// </summary>
        string TryGetXbrlType(IRatDocument document, IGenericDataObject dataObject, string dataTagType);

        /// <summary>
        /// Balance can come from the document or from the data object.
        /// </summary>
        BalanceType GetBalanceForTag (IRatDocument ratDocument, IXbrlTag tag);

        BalanceType GetBalanceForTag(IGenericDataObject dataObjectValue, IXbrlTag tag);

        /// <summary>
        /// True when the document refers to the taxonomy id.
        /// </summary>
        bool IsTaxonomyUsed (IRatDocument ratDocument, string taxonomyId);

        IEnumerable<TablesTreeItem> ConstructTablesTree (IReadOnlyCollection<ITableEditor> tables);

        /// <summary>
        /// Updates taxonomy references, with schema references handled separately.
        /// </summary>
        void UpdateTaxonomyReferencesInDocument(IRatDocument document);
        void UpdateTaxonomySchemaReferencesInDocument(IRatDocument document); 


        /// <summary>
        /// Provides access to the taxonomy configuration node associated with the input identifier
        /// </summary>
        /// <param name="taxonomyId">
        /// Either an <see cref="global::Data.Interfaces.ITaxonomyIdentifier"/> 
        ///  or a taxonomy identifier of the form {root}{typeOfNode}_{subtypeOfNode}
        ///  where {root} is either DPM:T, DPM:V, DPM USER: or taxonomy
        ///  {typeOfNode} is taxonomy, AR, AR_RATS, Valid
        ///  and {subtypeOfNode} is 
        ///  AR is a Data Point Model (DPM) node which contains AR_Compound nodes 
        ///        NB only DPM pseudo taxonomies such as AXB 3c (PRA) carry the DPM AR nodes.
        ///        
        ///  Valid is a Data Point Model (DPM) node which contains VALID_Compound nodes. 
        ///        NB only DPM pseudo taxonomies such as AXB 3c (PRA) carry the DPM Valid nodes.
        ///        
        ///  AR_RATS is a Data Point Model (DPM) node which contains RATS_Compound nodes. 
        ///        NB only DPM pseudo taxonomies such as AXB 3c (PRA) carry the DPM RATS nodes.
        /// </param>
        /// <returns>An <see cref="global::Data.TaxonomySelectorItem"/> for the input identifier</returns>
        TaxonomySelectorItem FindTaxonomyConfigurationNode(ITaxonomyIdentifier taxonomyId);
        /// <summary>
        /// String overload of the lookup documented above.
        /// </summary>
        TaxonomySelectorItem FindTaxonomyConfigurationNode(string taxonomyId);

        /// <summary>
        /// Rereads the configuration, which can change the results of the lookups above.
        /// </summary>
        void ReloadTaxonomyConfiguration();

        (string schemaName, string label) GetTaxonomyNameWithEntryPoint(ITaxonomyIdentifier taxonomyIdentifier);

        /// <summary>
        /// The list is updated only when the document and taxonomy require it.
        /// </summary>
        void UpdateTableRulesExclusionListIfNeeded(IRatDocument document, ITaxonomyIdentifier taxonomyIdentifier);
    }
}
