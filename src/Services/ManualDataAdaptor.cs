/*
 * Acts as the adaptor for values the user types in by hand. It creates data objects with every
 * value-editing option switched on and no configuration, and offers a one-level tag tree of six
 * typed tags under a header. It also maps each tag type to an icon and to an XBRL item type.
 * GetDataTagDataObject joins these steps: it builds the object through GetDataObject, translates
 * the tag type through GetActualTypeName and stores the typed text as the value. The "man:" type
 * strings must stay identical across the tree builder, the icon switch and the type switch, and
 * the injected factory is the only state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Enums;
using Data.Interfaces;
using DataAdaptors.Common.Contracts;
using EnsureThat;
using Services.Properties;
using TaxonomyData;

namespace Services
{
    public class ManualDataAdaptor : IDataAdaptor, IDataTagProvider
    {
        /// <summary>
        /// Holds the name of this exact class. GetDataObject and GetInfo use GetType().FullName
        /// instead, which differs from this value when a subclass instance is used.
        /// </summary>
        public static readonly string ManualDataAdaptorTypeFullName = typeof(ManualDataAdaptor).FullName;

        /// <summary>
        /// Source of every data object GetDataObject returns; the constructor rejects null, so it
        /// is always set.
        /// </summary>
        private readonly IGenericDataObjectFactory _genericDataObjectFactory;

        public ManualDataAdaptor(IGenericDataObjectFactory genericDataObjectFactory)
        {
            Ensure.That(genericDataObjectFactory, "genericDataObjectFactory").IsNotNull();

            _genericDataObjectFactory = genericDataObjectFactory;
        }

        /// <summary>
        /// Hand-entered values have no external source, so every call yields an empty sequence and
        /// leaves statusItem as passed in.
        /// </summary>
        public IEnumerable<RefreshLinksActionItem> RefreshLinksValues(IRatDocument document, ref RefreshLinksStatusItem statusItem, List<string> anchorIdsToPerformRefreshLinksOn)
        {
            return Enumerable.Empty<RefreshLinksActionItem>();
        }

        /// <summary>
        /// Both parameters are ignored, so each call returns a fresh object from the factory
        /// stamped with the runtime type name. Value, scale, decimals, rounding and transformation
        /// editing are enabled, source and destination scales are unlinked, and configuration is
        /// off to match the null view models below.
        /// </summary>
        public IGenericDataObject GetDataObject(IGenericDataObject dataObject, string type)
        {
            var returnDataObject = _genericDataObjectFactory.Create();
            returnDataObject.AdaptorType = GetType().FullName;
            returnDataObject.IsValueEnabled = true;
            returnDataObject.IsSourceScaleEnabled = true;
            returnDataObject.IsDestinationScaleEnabled = true;
            returnDataObject.IsSignificantDecimalsEnabled = true;
            returnDataObject.IsRoundingAdjustmentEnabled = true;
            returnDataObject.IsTransformationRuleEnabled = true;
            returnDataObject.LinkSourceAndDestinationScale = false;
            returnDataObject.SupportsConfiguration = false;

            return returnDataObject;
        }

        public DataAdaptorInfo GetInfo()
        {
            // The icon is the same one GetTypeIcon returns for the header, and the "man:" argument
            // matches the prefix of every tag type this adaptor produces.
            var info = new DataAdaptorInfo(
                Resources.ManualDataAdaptorGetInfoManualDisplayLabel,
                "Manual",
                @"pack://application:,,,/GalveRia.Professional;component/Images/Small/Prompt.png",
                null, GetType().FullName, false, false, false, null,
                "man:", DataAdaptorOrder.Manual, false
                );

            return info;
        }

        /// <summary>
        /// No configuration screen exists for this adaptor, so callers get null here and from
        /// GetMultiConfigurationViewModel.
        /// </summary>
        public ISingleDataAdaptorConfigurationViewModel GetSingleConfigurationViewModel()
        {
            return null;
        }

        public IMultipleDataAdaptorConfigurationViewModel GetMultiConfigurationViewModel()
        {
            return null;
        }

        public bool CheckConnectionNotInUse(IRatDocument document, IGenericDataConnection connection)
        {
            return false;
        }

        /// <summary>
        /// Manual objects need no connection, so the object comes back unchanged and the connection
        /// list is not read.
        /// </summary>
        public IGenericDataObject SetDefaultConnection(IGenericDataObject returnObj, IEnumerable<IGenericDataConnection> connections)
        {
            return returnObj;
        }

        // Data tag node functions
        public List<TaxonomyNodeSlim> GetDataTagRootNode(IRatDocument document, Boolean refreshData)
        {
            // A new tree is built on every call; refreshData is not read.
            var root = new List<TaxonomyNodeSlim>();

            // DPM documents get an empty list, so they are offered no manual tags.
            if (document.IsDPMDocument)
            {
                return root;
            }

            // The header is not usable itself. Its "man:ManualHeader" type gets the default icon
            // in GetTypeIcon and would make GetActualTypeName throw, and its label comes from a
            // fresh GetInfo call.
            var ucaManualRoot = new TaxonomyNodeSlim
                                        {
                                            DisplayLabel = GetInfo().DisplayName,
                                            Id = "ra_Manual",
                                            IsAbstract = false,
                                            IsUsable = false,
                                            Type = "man:ManualHeader",
                                        };

            // Each of the six leaf tags is usable, sits in the Item substitution group, and
            // carries a type that GetTypeIcon and GetActualTypeName both recognise.
            var manualMonetaryTag = new TaxonomyNodeSlim
            {
                IsAbstract = false,
                IsUsable = true,
                DisplayLabel = Resources.ManualDataAdaptorMonetaryTagText,
                Id = "ra_MonetaryTag",
                Type = "man:MonetaryTag",
                SubstitutionGroup = SubstitutionGroupType.Item,
            };

            var manualDecimalTag = new TaxonomyNodeSlim
            {
                IsAbstract = false,
                IsUsable = true,
                DisplayLabel = Resources.ManualDataAdaptorDecimalTagText,
                Id = "ra_DecimalTag",
                Type = "man:DecimalTag",
                SubstitutionGroup = SubstitutionGroupType.Item,
            };

            var manualIntegerTag = new TaxonomyNodeSlim
            {
                IsAbstract = false,
                IsUsable = true,
                DisplayLabel = Resources.ManualDataAdaptorIntegerTagText,
                Id = "ra_IntegerTag",
                Type = "man:IntegerTag",
                SubstitutionGroup = SubstitutionGroupType.Item,
            };

            var manualNonNegativeIntegerTag = new TaxonomyNodeSlim
            {
                IsAbstract = false,
                IsUsable = true,
                DisplayLabel = Resources.ManualDataAdaptorNonNegativeIntegerTagText,
                Id = "ra_NonNegativeIntegerTag",
                Type = "man:NonNegativeIntegerTag",
                SubstitutionGroup = SubstitutionGroupType.Item,
            };

            var manualDateTag = new TaxonomyNodeSlim
            {
                IsAbstract = false,
                IsUsable = true,
                DisplayLabel = Resources.ManualDataAdaptorDateTagText,
                Id = "ra_DateTag",
                Type = "man:DateTag",
                SubstitutionGroup = SubstitutionGroupType.Item,
            };

            var manualTextTag = new TaxonomyNodeSlim
            {
                IsAbstract = false,
                IsUsable = true,
                DisplayLabel = Resources.ManualDataAdaptorTextTagText,
                Id = "ra_TextTag",
                Type = "man:TextTag",
                SubstitutionGroup = SubstitutionGroupType.Item,
            };

            // Only these six nodes become children of the header.
            ucaManualRoot.Children.Add(manualMonetaryTag);
            ucaManualRoot.Children.Add(manualDecimalTag);
            ucaManualRoot.Children.Add(manualIntegerTag);
            ucaManualRoot.Children.Add(manualNonNegativeIntegerTag);
            ucaManualRoot.Children.Add(manualDateTag);
            ucaManualRoot.Children.Add(manualTextTag);

            // The returned list holds exactly one node, the header.
            root.Add(ucaManualRoot);

            return root;
        }

        
        public String GetTypeIcon(string typeName)
        {
            // Matches the tag types from GetDataTagRootNode exactly; for example "man:IntegerTag"
            // selects the integer image, while "man:ManualHeader", null and any unknown name fall
            // through to the prompt image.
            switch (typeName)
            {
                case "man:DateTag":
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Date.png";
                case "man:MonetaryTag":
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Money.png";
                case "man:TextTag":
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/String.png";
                case "man:DecimalTag":
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Decimal.png";
                case "man:IntegerTag":
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/Integer.png";
                case "man:NonNegativeIntegerTag":
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/NonNegativeInt.png";
                default:   // Assume header
                    return @"pack://application:,,,/GalveRia.Professional;component/Images/Small/Prompt.png"; 
            }
        }

        public string GetActualTypeName(IGenericDataObject dataObject, string taxonomyNodeTypeName)
        {
            // Translates a tag type to its XBRL item type, for example "man:MonetaryTag" to
            // "xbrli:monetaryItemType"; dataObject is not read.
            switch(taxonomyNodeTypeName)
            {
                case "man:DateTag":
                    return "xbrli:dateItemType";
                case "man:MonetaryTag":
                    return "xbrli:monetaryItemType";
                case "man:TextTag":
                    return "xbrli:stringItemType";
                case "man:DecimalTag":
                    return "xbrli:decimalItemType";
                case "man:IntegerTag":
                    return "xbrli:integerItemType";
                case "man:NonNegativeIntegerTag":
                    return "xbrli:nonNegativeIntegerItemType";
            }

            // The header type, null or any other unlisted name reaches this line and raises
            // ArgumentOutOfRangeException with the name in its text.
            throw new ArgumentOutOfRangeException("Unknown manual data adaptor '" + taxonomyNodeTypeName + "' type");
        }

        public IGenericDataObject GetDataTagDataObject(string type, string text, IRatDocument document, TaggingContext taggingContext, ITagAnchor tagAnchor, Boolean updateValue)
        {
            // A null anchor is tolerated because neither GetDataObject nor GetActualTypeName reads
            // the object passed to them.
            var dataObject = tagAnchor?.Data;
            var returnDataObject = GetDataObject(dataObject, type);
            // An unrecognised type throws here, before Value is set; document, taggingContext and
            // updateValue are not read.
            returnDataObject.Type = GetActualTypeName(dataObject, type);
            returnDataObject.Value = text;
            return returnDataObject;
        }

        /// <summary>
        /// Manual tags have no single-edit step, so both this and UpdateAfterSingleEdit return
        /// false for every type.
        /// </summary>
        public bool OpenSingleEdit(string taxonomyNodeType)
        {
            return false;
        }

        public bool UpdateAfterSingleEdit(string taxonomyNodeType)
        {
            return false;
        }
    }
}
