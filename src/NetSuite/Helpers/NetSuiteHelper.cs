/*
 * Static helpers for a NetSuite data adaptor. They build the WCF WSHttpBinding used to reach the
 * service and convert security algorithm suites to and from their names. They also turn flat cache
 * collections into label trees for a tree view and find tree nodes again from backslash-separated
 * label paths. GenerateTree and GenerateAccountTree link items through their ParentIds, clone
 * items that have several parents, and write each node's Path from its root's Label down; the
 * lookup methods later split such a path, search the tree by its last two labels, and rebuild the
 * path from the flat cache when that fails. Other members derive configuration keys per dimension
 * type, read stored defaults, and wrap saved or mapped values in invalid label-only placeholder
 * items, with an image chosen per dimension. The class keeps no mutable state: its only shared
 * data are the constant separator, the image URIs and the dimension-to-image table.
 */
namespace NetSuite.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Security;
    using System.Text;
    using Common.Extensions;
    using Common.Helpers;
    using DataAdaptors.Common;
    using DataAdaptors.Common.Contracts;
    using DataAdaptors.Common.Data;
    using static NetSuite.Helpers.Enums;
    using global::Data;
    using global::Services.Contracts.Mapping;
    using NetSuite.com.netsuite.webservices;
    using NetSuite.Data;
    using NetSuite.Data.Interfaces;
    using NetSuite.Properties;

    /// <summary>
    /// Helper class for NetSuite
    /// </summary>
    public static class NetSuiteHelper
    {
        /// <summary>
        /// Path separator 
        /// </summary>
        public const string PathSeparator = @"\";

        #region STATIC FIELDS 

        /// <summary>
        /// Timeout for NetSuite connection
        /// </summary>
        internal const int ConnectionTimedOutValue = 30;

        /// <summary>
        /// Connection image source path
        /// </summary>
        internal const string ConnectionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/Connected.png";

        /// <summary>
        /// Account dimension image source path
        /// </summary>
        internal const string AccountDimensionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/Invoice.png";

        /// <summary>
        /// Hammer image source code
        /// </summary>
        internal const string CustomDimensionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/Hammer.png";

        /// <summary>
        /// Entity dimension image source path
        /// </summary>
        internal const string EntityDimensionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/netsuiteentity.png";

        /// <summary>
        /// Department dimension image source path
        /// </summary>
        internal const string DepartmentDimensionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/netsuitedepartment.png";

        /// <summary>
        /// Class dimension image source path
        /// </summary>
        internal const string ClassDimensionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/netsuiteclassification.png";

        /// <summary>
        /// Location dimension image source path
        /// </summary>
        internal const string LocationDimensionImageSource = "pack://application:,,,/GalveRia.NetSuite;component/Images/netsuitelocation.png";

        #endregion

        #region STATIC PROPERTIES

        /// <summary>
        /// Gets the Http Binding
        /// </summary>
        /// <param name="securityMode">The security Mode</param>
        /// <param name="transportClientCredentialType">Transport Client Credential Type</param>
        /// <param name="proxyCredentialType">Proxy Credential Type</param>
        /// <param name="messageClientCredentialType">Message Client Credential Type</param>
        /// <param name="algorithmSuite">The message algorithm suite name</param>
        /// <returns>Binding</returns>
        internal static Binding GetHttpBinding(string securityMode, string transportClientCredentialType, string proxyCredentialType, string messageClientCredentialType, string algorithmSuite)
        {
            // Each text setting is parsed into its WCF enum through EnumHelper. The suite name
            // goes through GetSecurityAlgorithmSuite, which falls back to Default for any name it
            // does not know.
            var mode = EnumHelper.ToEnum<SecurityMode>(securityMode);
            var httpClientCredentialType = EnumHelper.ToEnum<HttpClientCredentialType>(transportClientCredentialType);
            var httpProxyCredentialType = EnumHelper.ToEnum<HttpProxyCredentialType>(proxyCredentialType);
            var messageCredentialType = EnumHelper.ToEnum<MessageCredentialType>(messageClientCredentialType);
            var selectedAlgorithmSuite = GetSecurityAlgorithmSuite(algorithmSuite);

            // Transport and message settings are both filled in whatever Mode is chosen; WCF reads
            // only the part that the chosen Mode calls for.
            var security = new WSHttpSecurity
            {
                Mode = mode,
                Transport = new HttpTransportSecurity
                {
                    ClientCredentialType = httpClientCredentialType,
                    ProxyCredentialType = httpProxyCredentialType
                },
                Message = new NonDualMessageSecurityOverHttp
                {
                    ClientCredentialType = messageCredentialType,
                    AlgorithmSuite = selectedAlgorithmSuite
                }
            };

            // Open, close and send each allow one minute, and receive allows ten minutes. A reply
            // may be up to 10485760 bytes (10 MiB), and the buffer pool is 524288 bytes (512 KiB).
            // The reader quotas cap XML nesting at 32 levels and string content at 8192
            // characters, so a reply that exceeds any of these limits fails to be read rather than
            // being cut short.
            var binding = new WSHttpBinding
            {
                CloseTimeout = new TimeSpan(0, 1, 0),
                OpenTimeout = new TimeSpan(0, 1, 0),
                ReceiveTimeout = new TimeSpan(0, 10, 0),
                SendTimeout = new TimeSpan(0, 1, 0),
                AllowCookies = false,
                BypassProxyOnLocal = false,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MaxBufferPoolSize = 524288,
                MaxReceivedMessageSize = 10485760,
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = Encoding.UTF8,
                UseDefaultWebProxy = true,
                ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas
                {
                    MaxDepth = 32,
                    MaxStringContentLength = 8192,
                    MaxArrayLength = 16384,
                    MaxBytesPerRead = 4096,
                    MaxNameTableCharCount = 16384
                },
                Security = security
            };

            // A reliable session, enabled and ordered, is added only when the mode is None; with
            // any security mode the binding keeps its default session settings.
            if (security.Mode == SecurityMode.None)
            {
                binding.ReliableSession = new OptionalReliableSession
                {
                    Enabled = true,
                    Ordered = true
                };
            }

            return binding;
        }

        /// <summary>
        /// Gets the algorithm suite value.
        /// </summary>
        /// <param name="algorithmSuite">The algorithm suite value</param>
        /// <returns>The security algorithm suite</returns>
        public static SecurityAlgorithmSuite GetSecurityAlgorithmSuite(string algorithmSuite)
        {
            // Names must match a case exactly, with ordinal case-sensitive comparison. Null, an
            // empty string, any unknown name and "Default" itself all yield Default. Example:
            // "Basic256Sha256" maps to SecurityAlgorithmSuite.Basic256Sha256, while
            // "basic256sha256" maps to Default.
            var returnSuite = SecurityAlgorithmSuite.Default;

            switch (algorithmSuite)
            {
                case "Basic128":
                    returnSuite = SecurityAlgorithmSuite.Basic128;
                    break;
                case "Basic128Rsa15":
                    returnSuite = SecurityAlgorithmSuite.Basic128Rsa15;
                    break;
                case "Basic128Sha256":
                    returnSuite = SecurityAlgorithmSuite.Basic128Sha256;
                    break;
                case "Basic128Sha256Rsa15":
                    returnSuite = SecurityAlgorithmSuite.Basic128Sha256Rsa15;
                    break;
                case "Basic192":
                    returnSuite = SecurityAlgorithmSuite.Basic192;
                    break;
                case "Basic192Rsa15":
                    returnSuite = SecurityAlgorithmSuite.Basic192Rsa15;
                    break;
                case "Basic192Sha256":
                    returnSuite = SecurityAlgorithmSuite.Basic192Sha256;
                    break;
                case "Basic192Sha256Rsa15":
                    returnSuite = SecurityAlgorithmSuite.Basic192Sha256Rsa15;
                    break;
                case "Basic256":
                    returnSuite = SecurityAlgorithmSuite.Basic256;
                    break;
                case "Basic256Rsa15":
                    returnSuite = SecurityAlgorithmSuite.Basic256Rsa15;
                    break;
                case "Basic256Sha256":
                    returnSuite = SecurityAlgorithmSuite.Basic256Sha256;
                    break;
                case "Basic256Sha256Rsa15":
                    returnSuite = SecurityAlgorithmSuite.Basic256Sha256Rsa15;
                    break;
                case "Default":
                    returnSuite = SecurityAlgorithmSuite.Default;
                    break;
                case "TripleDes":
                    returnSuite = SecurityAlgorithmSuite.TripleDes;
                    break;
                case "TripleDesRsa15":
                    returnSuite = SecurityAlgorithmSuite.TripleDesRsa15;
                    break;
                case "TripleDesSha256":
                    returnSuite = SecurityAlgorithmSuite.TripleDesSha256;
                    break;
                case "TripleDesSha256Rsa15":
                    returnSuite = SecurityAlgorithmSuite.TripleDesSha256Rsa15;
                    break;
                default:
                    returnSuite = SecurityAlgorithmSuite.Default;
                    break;
            }

            return returnSuite;
        }

        /// <summary>
        /// Get the algorithm suite value.
        /// </summary>
        /// <param name="algorithmSuite"> The algorithm suite value. </param>
        /// <returns> Getting the algorithm values. </returns>
        public static string GetSecurityAlgorithmSuiteString(SecurityAlgorithmSuite algorithmSuite)
        {
            // This is the inverse of GetSecurityAlgorithmSuite: the suite is compared against each
            // static suite property in turn. The checks are independent ifs rather than else-ifs,
            // so every one runs and the last matching branch decides the name. A suite matching
            // none of them, including null, comes back as "Default".
            string returnSuite = "Default";

            if (algorithmSuite == SecurityAlgorithmSuite.Basic128)
            {
                returnSuite = "Basic128";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic128Rsa15)
            {
                returnSuite = "Basic128Rsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic128Sha256)
            {
                returnSuite = "Basic128Sha256";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic128Sha256Rsa15)
            {
                returnSuite = "Basic128Sha256Rsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic192)
            {
                returnSuite = "Basic192";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic192Rsa15)
            {
                returnSuite = "Basic192Rsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic192Sha256)
            {
                returnSuite = "Basic192Sha256";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic192Sha256Rsa15)
            {
                returnSuite = "Basic192Sha256Rsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic256)
            {
                returnSuite = "Basic256";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic256Rsa15)
            {
                returnSuite = "Basic256Rsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic256Sha256)
            {
                returnSuite = "Basic256Sha256";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Basic256Sha256Rsa15)
            {
                returnSuite = "Basic256Sha256Rsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.Default)
            {
                returnSuite = "Default";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.TripleDes)
            {
                returnSuite = "TripleDes";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.TripleDesRsa15)
            {
                returnSuite = "TripleDesRsa15";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.TripleDesSha256)
            {
                returnSuite = "TripleDesSha256";
            }

            if (algorithmSuite == SecurityAlgorithmSuite.TripleDesSha256Rsa15)
            {
                returnSuite = "TripleDesSha256Rsa15";
            }

            return returnSuite;
        }

        /// <summary>
        /// Gets the dimension image source path. 
        /// </summary>
        /// <param name="pov">The NetSuite Pov.</param>
        /// <returns>The image source path.</returns>
        internal static string GetPovDimensionImageSource(NetSuitePov pov)
        {
            // The pov's DimensionType indexes ImageSourceByDimensionType. A type not among that
            // table's six keys makes the indexer throw KeyNotFoundException, and a null pov throws
            // NullReferenceException.
            return ImageSourceByDimensionType[pov.DimensionType];
        }
        #endregion

        #region METADATA METHODS

        /// <summary>
        /// Generates the tree of the TreeView by the recieved collection.
        /// </summary>
        /// <param name="collection">The collection of items that will be in the tree.</param>
        /// <param name="imageSource">The image source path.</param>
        /// <returns>A List of <see cref="CustomNetSuiteMetadataCacheItem"/> that will be added to the Items of the TreeView.</returns>
        internal static List<CustomNetSuiteMetadataCacheItem> GenerateTree(IReadOnlyCollection<object> collection, string imageSource)
        {
            // The method works in four passes: wrap every input as a node keyed by its Id text,
            // link each node under its parents, collect nodes left without a parent as roots, then
            // write paths and sort. Each dictionary value is a list because a node with several
            // parents is cloned once per extra parent, and every copy sits in the same list as the
            // node itself.
            var treeViewItems = new List<CustomNetSuiteMetadataCacheItem>();

            var collectionDictionary = new Dictionary<string, List<CustomNetSuiteMetadataCacheItem>>();

            // Each element is cast with as, so an element of another type reaches the MetaDataItem
            // constructor as null. Dictionary.Add throws ArgumentException on a repeated Id, so
            // ids must be unique here; the account variant below skips such elements instead.
            foreach (var metadataCacheItem in collection)
            {
                var customMetadataCacheItems = new List<CustomNetSuiteMetadataCacheItem>();
                var customMetadataCacheItem = new CustomNetSuiteMetadataCacheItem(imageSource)
                {
                    MetadataCacheItem = new MetaDataItem(metadataCacheItem as NetSuiteMetadataCacheItem)
                };

                customMetadataCacheItems.Add(customMetadataCacheItem);

                collectionDictionary.Add(customMetadataCacheItem.MetadataCacheItem.Id.ToString(), customMetadataCacheItems);
            }

            // Only the first entry of each list, the uncloned node, has its ParentIds walked;
            // clones appended while the loop runs are never walked themselves. Adding to a value
            // list does not change the dictionary, so enumerating Keys stays valid.
            foreach (var key in collectionDictionary.Keys)
            {
                var item = collectionDictionary[key][0];

                // For each parent id found in the dictionary, the node is attached under every
                // instance of that parent present in the parent's list at that moment. Dictionary
                // key order therefore decides whether parent clones created later also receive
                // this child.
                foreach (var parentId in item.MetadataCacheItem.ParentIds)
                {
                    if (collectionDictionary.ContainsKey(parentId.ToString()))
                    {
                        foreach (var topLevelItem in collectionDictionary[parentId.ToString()])
                        {
                            // The first attachment uses the uncloned node and records the parent's
                            // Id text in Parent. Once Parent is set, each further parent instance
                            // gets a fresh Clone, which is appended to this node's list and always
                            // carries a non-blank Parent. Example: a node with ParentIds 3 and 7
                            // ends up as itself under 3 and as a clone under 7.
                            if (string.IsNullOrEmpty(item.Parent))
                            {
                                item.Parent = topLevelItem.MetadataCacheItem.Id.ToString();
                                topLevelItem.Children.Add(item);
                            }
                            else
                            {
                                var clonedItem = (CustomNetSuiteMetadataCacheItem)item.Clone();
                                collectionDictionary[key].Add(clonedItem);

                                clonedItem.Parent = topLevelItem.MetadataCacheItem.Id.ToString();
                                topLevelItem.Children.Add(clonedItem);
                            }
                        }

                        // A resolved parent id skips the marker below, so only unresolved ids mark
                        // the node.
                        continue;
                    }

                    // A parent id with no entry sets Parent to a single space, which the root pass
                    // treats as blank. This also overwrites a parent id set by an earlier
                    // iteration, so the uncloned node then counts as a root while still sitting in
                    // that parent's Children.
                    item.Parent = " ";
                }
            }

            foreach (var key in collectionDictionary.Keys)
            {
                foreach (var customMetadataCacheItem in collectionDictionary[key])
                {
                    // Roots are nodes whose Parent is blank after trimming, which covers the
                    // single-space marker. Trim is called on Parent directly, so this pass expects
                    // every Parent to be non-null by now.
                    if (string.IsNullOrEmpty(customMetadataCacheItem.Parent.Trim()))
                    {
                        treeViewItems.Add(customMetadataCacheItem);
                    }
                }
            }

            // Each root's Path is its own Label. SetPathInChildren then sorts every child
            // collection and extends paths downward, so paths are written only after all linking
            // is done.
            foreach (var c in treeViewItems)
            {
                c.Path = c.MetadataCacheItem.Label;

                SetPathInChildren(c);
            }

            // OrderBy is stable, so roots with equal Order keep their dictionary order. A new list
            // is built because OrderBy returns a lazy sequence.
            treeViewItems = new List<CustomNetSuiteMetadataCacheItem>(treeViewItems.OrderBy(item => item.Order));

            return treeViewItems;
        }

        /// <summary>
        /// Sets the path in the recieved the item and its children. 
        /// </summary>
        /// <param name="treeviewItem"> The item that as to set the path in. </param>
        private static void SetPathInChildren(CustomNetSuiteMetadataCacheItem treeviewItem)
        {
            // The node's Path must be set before this call; it becomes the prefix for every child.
            // Children is replaced with a new ObservableCollection sorted by Order before
            // recursing. Example: under root "Assets", child "Cash" gets "Assets\Cash", and its
            // child "Petty" gets "Assets\Cash\Petty".
            var parentPath = treeviewItem.Path;

            treeviewItem.Children = new System.Collections.ObjectModel.ObservableCollection<INetSuiteCacheItem>(treeviewItem.Children.OrderBy(item => item.Order));

            // The foreach casts each child to CustomNetSuiteMetadataCacheItem, so a child of any
            // other INetSuiteCacheItem type throws InvalidCastException. Recursion depth equals
            // tree depth.
            foreach (CustomNetSuiteMetadataCacheItem child in treeviewItem.Children)
            {
                child.Path = parentPath + PathSeparator + child.MetadataCacheItem.Label;

                SetPathInChildren(child);
            }
        }
        #endregion

        #region ACCOUNT METHODS

        /// <summary>
        /// Generates the tree of the TreeView by the received collection.
        /// </summary>
        /// <param name="collection">The collection of items that will be in the tree.</param>
        /// <param name="imageSource">The image source path.</param>
        /// <returns>A List of <see cref="CustomNetSuiteAccountCacheItem"/> that will be added to the Items of the TreeView.</returns>
        internal static List<CustomNetSuiteAccountCacheItem> GenerateAccountTree(IReadOnlyCollection<object> collection, string imageSource)
        {
            // This uses the same four-pass construction as GenerateTree, but over account items
            // built with AccountItem.Create, with two differences. An element whose creation or
            // insertion throws is skipped. The root pass uses IsNullOrWhiteSpace, so a null Parent
            // also counts as a root.
            var treeViewItems = new List<CustomNetSuiteAccountCacheItem>();

            var collectionDictionary = new Dictionary<string, List<CustomNetSuiteAccountCacheItem>>();

            foreach (var accountCacheItem in collection)
            {
                // Any exception, including ArgumentException from a repeated Id, drops that
                // element silently and moves on, so the first element with a given Id wins.
                try
                {
                    var customAccountCacheItems = new List<CustomNetSuiteAccountCacheItem>();

                    var customAccountCacheItem = new CustomNetSuiteAccountCacheItem(imageSource)
                    {
                        AccountCacheItem = AccountItem.Create(accountCacheItem)
                    };

                    customAccountCacheItems.Add(customAccountCacheItem);

                    collectionDictionary.Add(customAccountCacheItem.AccountCacheItem.Id.ToString(), customAccountCacheItems);
                }
                catch
                {
                    continue;
                }
            }

            // Linking follows the same rules as GenerateTree: the first parent instance takes the
            // node itself, later ones take clones, and an unresolved parent id sets Parent to a
            // single space.
            foreach (var key in collectionDictionary.Keys)
            {
                var item = collectionDictionary[key][0];

                foreach (var parentId in item.AccountCacheItem.ParentIds)
                {
                    if (collectionDictionary.ContainsKey(parentId.ToString()))
                    {
                        foreach (var topLevelItem in collectionDictionary[parentId.ToString()])
                        {
                            if (string.IsNullOrEmpty(item.Parent))
                            {
                                item.Parent = topLevelItem.AccountCacheItem.Id.ToString();
                                topLevelItem.Children.Add(item);
                            }
                            else
                            {
                                var clonedItem = (CustomNetSuiteAccountCacheItem)item.Clone();
                                collectionDictionary[key].Add(clonedItem);

                                clonedItem.Parent = topLevelItem.AccountCacheItem.Id.ToString();
                                topLevelItem.Children.Add(clonedItem);
                            }
                        }

                        continue;
                    }

                    item.Parent = " ";
                }
            }

            foreach (var key in collectionDictionary.Keys)
            {
                foreach (var customAccountCacheItem in collectionDictionary[key])
                {
                    // This check needs no Trim and tolerates a null Parent. Linking leaves Parent
                    // untouched for a node whose ParentIds is empty, so such a node becomes a root
                    // whenever its Parent starts out null or blank.
                    if (string.IsNullOrWhiteSpace(customAccountCacheItem.Parent))
                    {
                        treeViewItems.Add(customAccountCacheItem);
                    }
                }
            }

            // Paths and sorting work as in GenerateTree, using the account label for each root.
            foreach (var c in treeViewItems)
            {
                c.Path = c.AccountCacheItem.Label;

                SetPathInAccountChildren(c);
            }

            treeViewItems = new List<CustomNetSuiteAccountCacheItem>(treeViewItems.OrderBy(item => item.Order));

            return treeViewItems;
        }

        /// <summary>
        /// Sets the path in the recieved the item and its children. 
        /// </summary>
        /// <param name="treeviewItem"> The item that as to set the path in. </param>
        private static void SetPathInAccountChildren(CustomNetSuiteAccountCacheItem treeviewItem)
        {
            // This mirrors SetPathInChildren for account nodes: children are re-sorted by Order
            // before recursing, and each child must be a CustomNetSuiteAccountCacheItem or the
            // foreach cast throws.
            var parentPath = treeviewItem.Path;

            treeviewItem.Children = new System.Collections.ObjectModel.ObservableCollection<INetSuiteCacheItem>(treeviewItem.Children.OrderBy(item => item.Order));

            foreach (CustomNetSuiteAccountCacheItem child in treeviewItem.Children)
            {
                child.Path = parentPath + PathSeparator + child.AccountCacheItem.Label;

                SetPathInAccountChildren(child);
            }
        }

        #endregion

        #region GET ITEM FROM TREEVIEW

        /// <summary>
        /// Tries to get the <see cref="CustomNetSuiteMetadataCacheItem"/> in the TreeView by the received path.
        /// </summary>
        /// <param name="path">The path of the item.</param>
        /// <param name="items">The items of the tree</param>
        /// <param name="cacheItems">The cache items</param>
        /// <returns>The <see cref="CustomNetSuiteMetadataCacheItem"/></returns>
        internal static CustomNetSuiteMetadataCacheItem TryGetCustomMetadataCacheItemFromTree(
            string path, IEnumerable<CustomNetSuiteMetadataCacheItem> items, IReadOnlyCollection<NetSuiteMetadataCacheItem> cacheItems)
        {
            // Passes the concrete cache items to the interface-typed overload below, which does
            // the lookup.
            return TryGetCustomMetadataCacheItemFromTree(path, items, ToProxies(cacheItems));
        }

        /// <summary>
        /// Tries to get the <see cref="CustomNetSuiteMetadataCacheItem"/> in the TreeView by the received path.
        /// </summary>
        /// <param name="path">The path of the item.</param>
        /// <param name="items">The items of the tree</param>
        /// <param name="cacheItems">The cache items</param>
        /// <returns>The <see cref="CustomNetSuiteMetadataCacheItem"/></returns>
        internal static CustomNetSuiteMetadataCacheItem TryGetCustomMetadataCacheItemFromTree(
            string path, IEnumerable<CustomNetSuiteMetadataCacheItem> items, IReadOnlyCollection<INetSuiteMetadataItem> cacheItems)
        {
            // Calls the generic search with the metadata node type and tryRestorePath set to true,
            // which allows one retry with a path rebuilt from cacheItems.
            return
                TryGetCustomCacheItemFromTree
                    (path, items.ToReadOnly(), cacheItems, TryGetCustomCacheItemFromChildren<CustomNetSuiteMetadataCacheItem>, true);
        }

        /// <summary>
        /// Tries to get the <see cref="CustomNetSuiteAccountCacheItem"/> in the TreeView by the received path.
        /// </summary>
        /// <param name="path">The path of the item.</param>
        /// <param name="items">The items of the tree</param>
        /// <param name="cacheItems">The cache items</param>
        /// <returns>The <see cref="CustomNetSuiteAccountCacheItem"/></returns>
        internal static CustomNetSuiteAccountCacheItem TryGetCustomAccountCacheItemFromTree(
            string path, IEnumerable<CustomNetSuiteAccountCacheItem> items, IReadOnlyCollection<NetSuiteMetadataCacheItem> cacheItems)
        {
            // Passes the concrete cache items to the interface-typed account overload below.
            return TryGetCustomAccountCacheItemFromTree(path, items, ToProxies(cacheItems));
        }

        /// <summary>
        /// Tries to get the <see cref="CustomNetSuiteAccountCacheItem"/> in the TreeView by the received path.
        /// </summary>
        /// <param name="path">The path of the item.</param>
        /// <param name="items">The items of the tree</param>
        /// <param name="cacheItems">The cache items</param>
        /// <returns>The <see cref="CustomNetSuiteAccountCacheItem"/></returns>
        internal static CustomNetSuiteAccountCacheItem TryGetCustomAccountCacheItemFromTree(
            string path, IEnumerable<CustomNetSuiteAccountCacheItem> items, IReadOnlyCollection<INetSuiteMetadataItem> cacheItems)
        {
            // Calls the generic search with the account node type and tryRestorePath set to true,
            // so account lookups get the same single retry.
            return
                TryGetCustomCacheItemFromTree
                    (path, items.ToReadOnly(), cacheItems, TryGetCustomCacheItemFromChildren<CustomNetSuiteAccountCacheItem>, true);
        }

        /// <summary>
        /// Gives the concrete cache items the INetSuiteMetadataItem element type that the generic
        /// lookup and path rebuilding take, through the ToReadOnly extension.
        /// </summary>
        private static IReadOnlyCollection<INetSuiteMetadataItem> ToProxies(IEnumerable<NetSuiteMetadataCacheItem> cacheItems)
        {
            return cacheItems.ToReadOnly();
        }

        /// <summary>
        /// Finds a node using only the last two labels of the path: the parent label is looked up
        /// anywhere in the tree, and the item label anywhere below that parent. Example: for
        /// "Assets\Current\Cash" it finds the first "Current" in depth-first order, then the first
        /// "Cash" within its subtree; "Assets" is never checked. If that fails and tryRestorePath
        /// is true, the path is rebuilt from the flat cache and searched once more with restoring
        /// turned off, so the recursion stops after one retry.
        /// </summary>
        private static T TryGetCustomCacheItemFromTree<T>(
            string path, IReadOnlyCollection<T> items, IReadOnlyCollection<INetSuiteMetadataItem> cacheItems,
            Func<IEnumerable<T>, string, T> tryGetCustomCacheItemFromChildren, bool tryRestorePath)
            where T : class, INetSuiteCacheItem
        {
            IReadOnlyList<string> labelsCollection = GetLabelsFromPath(path);

            // An empty or blank path, or an empty tree, yields null at once.
            if (labelsCollection.Count == 0 || !items.Any())
            {
                return null;
            }

            string itemLabel = labelsCollection.Last();
            // The item label must exist in the flat cache with exact, case-sensitive equality;
            // otherwise null is returned without searching the tree. This also guarantees that the
            // path rebuilt in the retry is never empty.
            if (!ContainsItemWithLabel(cacheItems, itemLabel))
            {
                return null;
            }

            // A one-label path has no parent label, so the whole tree is searched and the first
            // node with that label in depth-first order is returned.
            if (labelsCollection.Count == 1)
            {
                return tryGetCustomCacheItemFromChildren(items, labelsCollection.Single());
            }

            var parentNode = TryGetParentNode(labelsCollection, items, tryGetCustomCacheItemFromChildren);

            if (parentNode != null)
            {
                // Children are cast to T. The search also descends into grandchildren, so the
                // match need not be a direct child of the parent node.
                List<T> children = parentNode.Children.Cast<T>().ToList();
                T child = tryGetCustomCacheItemFromChildren(children, itemLabel);

                if (child != null)
                {
                    return child;
                }
            }

            // Reached when the parent label is not in the tree or holds no matching descendant.
            // GetFirstValidPathForItemByLabel rebuilds a path by following the first resolvable
            // parent of the first cache item with this label, which may lead to a different branch
            // of the tree.
            if (tryRestorePath)
            {
                string newPath = GetFirstValidPathForItemByLabel(itemLabel, cacheItems);
                return TryGetCustomCacheItemFromTree(newPath, items, cacheItems, tryGetCustomCacheItemFromChildren, false);
            }

            return null;
        }

        private static bool ContainsItemWithLabel(IEnumerable<INetSuiteMetadataItem> items, string label)
        {
            // Uses plain == comparison, so the check is ordinal and case-sensitive, unlike the
            // AreLabelsEqual check that TryFindByLabel uses.
            return items.Any(cacheItem => cacheItem.Label == label);
        }

        private static T TryGetParentNode<T>(
            IReadOnlyList<string> labelsCollection, IReadOnlyCollection<T> items,
            Func<IReadOnlyCollection<T>, string, T> getCustomCacheItemFromChildren) where T : class, INetSuiteCacheItem
        {
            // Requires at least two labels; the caller reaches here only after handling the
            // one-label case. The parent label is searched across the whole tree, not along the
            // path.
            var parentlabel = labelsCollection[labelsCollection.Count - 2];
            return getCustomCacheItemFromChildren(items, parentlabel);
        }

        private static T TryGetCustomCacheItemFromChildren<T>(IEnumerable<T> items, string parentLabel)
            where T : class, INetSuiteCacheItem
        {
            // Depth-first search by exact label. The given level is scanned first, and only if no
            // node there matches is each node's subtree searched in order. Select with
            // FirstOrDefault is lazy, so subtrees after the first hit are not visited. The list
            // copy lets the level be enumerated twice. Returns null when nothing matches.
            var customCacheItems = items.ToList();
            var item = customCacheItems.FirstOrDefault(i => i.Label == parentLabel);

            if (item == null)
            {
                item = customCacheItems
                    .Select(i =>
                        {
                            return TryGetCustomCacheItemFromChildren(i.Children.Cast<T>(), parentLabel);
                        })
                    .FirstOrDefault(foundItem => foundItem != null);
            }

            return item;
        }

        #endregion

        #region HELPER METHODS

        /// <summary>
        /// Extracts labels from the path.
        /// </summary>
        /// <param name="path">The path in which you need to extract the labels.</param>
        /// <returns>List of labels, empty when the path is empty or null</returns>
        internal static IReadOnlyList<string> GetLabelsFromPath(string path)
        {
            // Null, empty or whitespace-only input returns an empty array, which callers treat as
            // no path; otherwise the path is split on the backslash separator. A label that itself
            // contains a backslash cannot be told apart from two levels in such a path.
            return string.IsNullOrWhiteSpace(path) ? new string[0] : StringHelper.Split(path, PathSeparator);
        }

        internal static string GetFirstValidPathForItemById(int id, IReadOnlyCollection<RecordRef> list)
        {
            var treeViewItems = new List<RecordRef>();

            treeViewItems = list.ToList();

            string currentPath = string.Empty;

            List<string> labelsPath = new List<string>();

            // Takes the first reference whose internalId parses to id. int.Parse throws
            // FormatException on a non-numeric internalId and ArgumentNullException on a null one,
            // if met before the match. The path produced is the reference's name alone, since no
            // parent lookup is made here; with one label, Reverse and the separator loop leave it
            // unchanged. An id with no match yields an empty string.
            RecordRef foundItem = list.Where(item => int.Parse(item.internalId) == id).FirstOrDefault();

            if (foundItem != null)
            {
                labelsPath.Add(foundItem.name);

                labelsPath.Reverse();

                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < labelsPath.Count; i++)
                {
                    sb.Append(labelsPath[i]);
                    if (i != labelsPath.Count - 1)
                    {
                        sb.Append(PathSeparator);
                    }
                }

                currentPath = sb.ToString();
            }

            return currentPath;
        }

        internal static string GetFirstValidPathForItemByLabel(string label, IReadOnlyCollection<NetSuiteMetadataCacheItem> cacheItems)
        {
            // Uses the first cache item with exactly this label. If there is none the result is an
            // empty string; otherwise its ancestors' labels are joined root-first with
            // backslashes.
            var foundItem = cacheItems.FirstOrDefault(item => item.Label == label);
            if (foundItem == null)
            {
                return string.Empty;
            }

            return string.Join(PathSeparator, GetLabelPath(label, foundItem, cacheItems));
        }

        private static IEnumerable<string> GetLabelPath(string label, NetSuiteMetadataCacheItem foundItem, IReadOnlyCollection<NetSuiteMetadataCacheItem> cacheItems)
        {
            // FindParentLabel returns ancestors nearest first, so the item's own label is put in
            // front and the whole sequence reversed. Example: Cash under Current under Assets
            // gives [Cash, Current, Assets], reversed to Assets, Current, Cash, which joins to
            // "Assets\Current\Cash".
            return Enumerable.Concat(foundItem.Label.Yield(), FindParentLabel(label, cacheItems)).Reverse();
        }

        private static IEnumerable<string> FindParentLabel(string label, IReadOnlyCollection<NetSuiteMetadataCacheItem> list)
        {
            // Looks the item up again by label, so with duplicate labels the parents of the first
            // such item are used.
            return FindParentInternal(list.Where(item => item.Label == label).ToReadOnly(), list);
        }

        private static IEnumerable<string> FindParentByID(int id, IReadOnlyCollection<NetSuiteMetadataCacheItem> list)
        {
            return FindParentInternal(list.Where(item => item.Id == id).ToReadOnly(), list);
        }

        private static IEnumerable<string> FindParentInternal(
            IReadOnlyCollection<NetSuiteMetadataCacheItem> actualItemList,
            IReadOnlyCollection<NetSuiteMetadataCacheItem> list)
        {
            // Only the first item in actualItemList is considered, and only its first parent id
            // that resolves in list; ids with no item are skipped. That parent's label is followed
            // by its own ancestors through FindParentByID, so the result runs from nearest parent
            // up to the root. An item without resolvable parents ends the chain with an empty
            // sequence. Parent links must not form a cycle, because the recursion has no depth
            // limit.
            if (actualItemList.Any())
            {
                var parentIds = actualItemList.First().ParentIds;

                if (parentIds != null && parentIds.Any())
                {
                    foreach (var parentId in parentIds)
                    {
                        var foundItem = list.FirstOrDefault(item => item.Id == parentId);
                        if (foundItem != null)
                        {
                            var labelsPath = new List<string> { foundItem.Label };

                            labelsPath.AddRange(FindParentByID(foundItem.Id, list));

                            return labelsPath;
                        }
                    }
                }
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Tries to find something from a collection by label
        /// </summary>
        /// <param name="metadataItems">Collection of items</param>
        /// <param name="label">Label of the item we need to find</param>
        /// <returns>Null if no item has been found by the label or the item that we need to find</returns>
        public static INetSuiteMetadataItem TryFindByLabel(this IEnumerable<INetSuiteMetadataItem> metadataItems, string label)
        {
            // Labels are compared with OrdinalIgnoreCase, so "cash" finds "Cash". The first match
            // in enumeration order wins, and null means nothing matched.
            return metadataItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        /// <summary>
        /// Tries to find something from a collection by label
        /// </summary>
        /// <param name="accountMetadataItems">Collection of items</param>
        /// <param name="label">Label of the item we need to find</param>
        /// <returns>Null if no item has been found by the label or the item that we need to find</returns>
        public static INetSuiteAccountMetadata TryFindByLabel(
            this IEnumerable<INetSuiteAccountMetadata> accountMetadataItems, string label)
        {
            // Uses the same case-insensitive, first-match rule for account metadata.
            return accountMetadataItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        /// <summary>
        /// Tries to find something from a collection by label
        /// </summary>
        /// <param name="metadataCacheItems">Collection of items</param>
        /// <param name="label">Label of the item we need to find</param>
        /// <returns>Null if no item has been found by the label or the item that we need to find</returns>
        public static NetSuiteMetadataCacheItem TryFindByLabel(this IEnumerable<NetSuiteMetadataCacheItem> metadataCacheItems, string label)
        {
            // Uses the same case-insensitive, first-match rule for concrete cache items.
            return metadataCacheItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        /// <summary>
        /// Tries to find something from a collection by id
        /// </summary>
        /// <param name="metadataCacheItems">Collection of items</param>
        /// <param name="id">Id of the item we need to find</param>
        /// <returns>Null if no item has been found by the id or the item that we need to find</returns>
        public static NetSuiteMetadataCacheItem TryFindById(this IEnumerable<NetSuiteMetadataCacheItem> metadataCacheItems, int id)
        {
            // Requires an exact Id match; the first of any duplicates is returned, and null when
            // no item has the id.
            return metadataCacheItems.FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Gets the mapped value from the mapping service
        /// </summary>
        /// <param name="mappingType">The mapping type.</param>
        /// <param name="document">The document.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="mappingService">The mapping service.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>The mapped item.</returns>
        internal static CustomNetSuiteMetadataCacheItem GetMappedItem(MappingIdentifierType mappingType, IRatDocument document, IGenericDataObject dataObject, IMappingService mappingService, IGenericDataConnection connection)
        {
            // The returned MappedValue is changed in place: a null or empty AdaptorValue is
            // replaced by MappedMember.EmptyValue, so the resulting item always gets its label
            // from one of the two.
            MappedValue mapped = mappingService.GetMappedValue(mappingType, dataObject, connection, document);

            if (string.IsNullOrEmpty(mapped.AdaptorValue))
            {
                mapped.AdaptorValue = MappedMember.EmptyValue;
            }

            // The result is an invalid placeholder carrying the mapped text as its label and the
            // mapping icon, not an entry from the cache.
            return new CustomNetSuiteMetadataCacheItem(MappedMember.Icon)
            {
                MetadataCacheItem = GetInvalidMetaDataItem(mapped.AdaptorValue)
            };
        }

        /// <summary>
        /// Gets the mapped value item and formats it with the label
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns>The formatted item.</returns>
        internal static CustomNetSuiteMetadataCacheItem GetMappedFormattedItem(CustomNetSuiteMetadataCacheItem dimension)
        {
            // Wraps the current label in the mapping-default resource text and writes it back onto
            // the same item, which is then returned. Calling this twice on one item wraps the
            // label twice.
            string format = string.Format(Resources.NetSuiteDataAdaptorConfigurationViewModelMappingDefault, dimension.MetadataCacheItem.Label);
            dimension.MetadataCacheItem.Label = format;

            return dimension;
        }

        /// <summary>
        /// Builds a new item based on whether the connection has been made
        /// </summary>
        /// <param name="val">Connection string</param>
        /// <returns>The formatted connection default item.</returns>
        internal static CustomNetSuiteMetadataCacheItem GetConnectionDefaultFormattedItem(string val)
        {
            // Builds a fresh invalid placeholder whose label is val wrapped in the
            // connection-default resource text, shown with the connection image.
            string format = string.Format(Resources.NetSuiteDataAdaptorConfigurationViewModelConnectionDefault, val);
            return new CustomNetSuiteMetadataCacheItem(ConnectionImageSource)
            {
                MetadataCacheItem = GetInvalidMetaDataItem(format)
            };
        }

        internal static string GetConnectionDefaultClassItem(IDictionary<string, string> dictionary)
        {
            // The class, department and location defaults all go through GetConnectionDefaultItem,
            // keyed by their pov's Path.
            return GetConnectionDefaultItem(dictionary, NetSuitePov.Classification);
        }

        internal static string GetConnectionDefaultDepartmentItem(IDictionary<string, string> dictionary)
        {
            return GetConnectionDefaultItem(dictionary, NetSuitePov.Department);
        }

        internal static string GetConnectionDefaultLocationItem(IDictionary<string, string> dictionary)
        {
            return GetConnectionDefaultItem(dictionary, NetSuitePov.Location);
        }

        internal static string GetConnectionDefaultItem(IDictionary<string, string> dictionary, NetSuiteConnectionDefaultPov dimensionName)
        {
            string oldConnectionDefaultPath;
            // A key that is not in the dictionary returns "-" as the display value. A stored value
            // is returned as is, including an empty string.
            if (!dictionary.TryGetValue(dimensionName.Path, out oldConnectionDefaultPath))
            {
                return "-";
            }

            return oldConnectionDefaultPath;
        }
        #endregion

        /// <summary>
        /// Gets the algorithm suite values.
        /// </summary>
        /// <returns> List of security algorithm suite. </returns>
        internal static List<SecurityAlgorithmSuite> GetAlgorithmSuites()
        {
            // Lists the 17 suites in display order with Default first. Each entry has a case in
            // both GetSecurityAlgorithmSuite and GetSecurityAlgorithmSuiteString.
            return new List<SecurityAlgorithmSuite>
            {
                SecurityAlgorithmSuite.Default,
                SecurityAlgorithmSuite.Basic128,
                SecurityAlgorithmSuite.Basic128Rsa15,
                SecurityAlgorithmSuite.Basic128Sha256,
                SecurityAlgorithmSuite.Basic128Sha256Rsa15,
                SecurityAlgorithmSuite.Basic192,
                SecurityAlgorithmSuite.Basic192Rsa15,
                SecurityAlgorithmSuite.Basic192Sha256,
                SecurityAlgorithmSuite.Basic192Sha256Rsa15,
                SecurityAlgorithmSuite.Basic256,
                SecurityAlgorithmSuite.Basic256Rsa15,
                SecurityAlgorithmSuite.Basic256Sha256,
                SecurityAlgorithmSuite.Basic256Sha256Rsa15,
                SecurityAlgorithmSuite.TripleDes,
                SecurityAlgorithmSuite.TripleDesRsa15,
                SecurityAlgorithmSuite.TripleDesSha256,
                SecurityAlgorithmSuite.TripleDesSha256Rsa15
            };
        }

        /// <summary>
        /// Gets the config key for the path
        /// </summary>
        /// <param name="dimensionType">The dimension.</param>
        /// <param name="customDimensionUniqueName">The custom dimension unique name.</param>
        /// <param name="customDimensionMappings">The custom dimension mappings.</param>
        /// <returns>The config key.</returns>
        internal static string GetPathConfigKey(NetSuiteDimensionType dimensionType, string customDimensionUniqueName, IDictionary<string, string> customDimensionMappings)
        {
            // Standard dimensions take their path key from the pov for that type. A custom segment
            // uses the key of the first mapping whose value equals customDimensionUniqueName, plus
            // "Path": with a mapping Segment1 to region, "region" gives "Segment1Path". When no
            // mapping matches, FirstOrDefault returns a default pair whose Key is null, and the
            // result is just "Path".
            return dimensionType != NetSuiteDimensionType.CustomSegment ? NetSuitePov.Find(dimensionType).DataObjectPath : customDimensionMappings.FirstOrDefault(m => m.Value == customDimensionUniqueName).Key + "Path";
        }

        /// <summary>
        /// Gets the config key for the label. 
        /// </summary>
        /// <param name="dimensionType">The dimension.</param>
        /// <param name="customDimensionUniqueName">The custom dimension unique name.</param>
        /// <param name="customDimensionMappings">The custom dimension mappings.</param>
        /// <returns>The config key.</returns>
        internal static string GetLabelConfigKey(NetSuiteDimensionType dimensionType, string customDimensionUniqueName, IDictionary<string, string> customDimensionMappings)
        {
            // Follows the same rule as GetPathConfigKey but with the label key and a "Label"
            // suffix; an unmatched custom segment gives "Label".
            return dimensionType != NetSuiteDimensionType.CustomSegment ? NetSuitePov.Find(dimensionType).DataObjectLabel : customDimensionMappings.FirstOrDefault(m => m.Value == customDimensionUniqueName).Key + "Label";
        }

        internal static INetSuiteCacheItem SelectFirstMemberFromHierarchy(System.Collections.ObjectModel.ObservableCollection<object> hierarchy)
        {
            // A null or empty hierarchy gives null. Otherwise the first element is cast with as,
            // so a first element that is not an INetSuiteCacheItem also gives null.
            return hierarchy != null && hierarchy.Count > 0 ? hierarchy.First() as INetSuiteCacheItem : null;
        }

        /// <summary>
        /// Formats a <see cref="INetSuiteCacheItem" /> from data object configuration
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="dimensionType">The netsuite dimension type.</param>
        /// <param name="customDimensionUniqueName">The custom dimension unique name.</param>
        /// <param name="dimensionMappings">The dimension mappings.</param>
        /// <returns>The <see cref="INetSuiteCacheItem" />.</returns>
        internal static INetSuiteCacheItem CreateOldNetSuiteMember(IGenericDataObject dataObject, NetSuiteDimensionType dimensionType, string customDimensionUniqueName, IDictionary<string, string> dimensionMappings)
        {
            // Rebuilds a placeholder item from the path saved in the data object's configuration.
            // A custom segment reads its path under the key derived from the mappings and falls
            // back to an empty string when that key is absent. Standard dimensions read their
            // pov's DataObjectPath key through the indexer, with no fallback.
            string value;
            if (dimensionType == NetSuiteDimensionType.CustomSegment)
            {
                var key = GetPathConfigKey(dimensionType, customDimensionUniqueName, dimensionMappings);
                if (!dataObject.Configuration.TryGetValue(key, out value))
                {
                    value = string.Empty;
                }
            }
            else
            {
                value = dataObject.Configuration[NetSuitePov.Find(dimensionType).DataObjectPath];
            }

            // The display label is the last path segment, so "Assets\Current\Cash" gives "Cash".
            // An empty or blank path gives no segments and so an empty label.
            var label = GetLabelsFromPath(value).LastOrDefault() ?? string.Empty;

            // Accounts get an account node with the account image, and every other type gets a
            // metadata node built from the dimension type. Both keep the full stored path in Path
            // and are marked invalid.
            if (dimensionType == NetSuiteDimensionType.Account)
            {
                return new CustomNetSuiteAccountCacheItem(AccountDimensionImageSource)
                {
                    Path = value,
                    AccountCacheItem = GetInvalidAccountItem(label)
                };
            }

            return new CustomNetSuiteMetadataCacheItem(dimensionType)
            {
                Path = value,
                MetadataCacheItem = GetInvalidMetaDataItem(label)
            };
        }

        internal static string GetConfigKeyForItemType(NetSuiteDimensionType NetSuiteDimensionType, string customDimensionUniqueName, IDictionary<string, string> customDimensionMappings)
        {
            // Standard dimensions have fixed item-type keys. A custom segment's key is the first
            // mapping key whose value equals customDimensionUniqueName, plus "ItemType", or just
            // "ItemType" when no mapping matches. Any other dimension type gives an empty string.
            switch (NetSuiteDimensionType)
            {
                case NetSuiteDimensionType.Account:
                    return "AccountItemType";
                case NetSuiteDimensionType.Entity:
                    return "EntityItemType";
                case NetSuiteDimensionType.Department:
                    return "DepartmentItemType";
                case NetSuiteDimensionType.Classification:
                    return "ClassificationItemType";
                case NetSuiteDimensionType.Location:
                    return "LocationItemType";
                case NetSuiteDimensionType.CustomSegment:
                    return customDimensionMappings.FirstOrDefault(ma => ma.Value == customDimensionUniqueName).Key + "ItemType";
            }

            return string.Empty;
        }

        #region HELPER METHODS

        /// <summary>
        /// This is the interface-typed counterpart of the label-to-path builder and is used by the
        /// tree lookup's retry. It rebuilds the path through the interface overloads of
        /// GetLabelPath and FindParentLabel, with the same empty-string result for an unknown
        /// label.
        /// </summary>
        private static string GetFirstValidPathForItemByLabel(string label, IReadOnlyCollection<INetSuiteMetadataItem> cacheItems)
        {
            var foundItem = cacheItems.FirstOrDefault(item => item.Label == label);
            if (foundItem == null)
            {
                return string.Empty;
            }

            return string.Join(PathSeparator, GetLabelPath(label, foundItem, cacheItems));
        }

        private static IEnumerable<string> GetLabelPath(string label, INetSuiteMetadataItem foundItem, IReadOnlyCollection<INetSuiteMetadataItem> cacheItems)
        {
            // Ancestors come back nearest first, so prepending the item's own label and reversing
            // yields a root-first sequence.
            return Enumerable.Concat(foundItem.Label.Yield(), FindParentLabel(label, cacheItems)).Reverse();
        }

        private static IEnumerable<string> FindParentLabel(string label, IReadOnlyCollection<INetSuiteMetadataItem> list)
        {
            return FindParentInternal(list.Where(item => item.Label == label).ToReadOnly(), list);
        }

        private static bool AreLabelsEqual(string currentLabel, string targetLabel)
        {
            // Ordinal comparison that ignores case, so the result does not depend on the current
            // culture; two null labels count as equal.
            return string.Equals(currentLabel, targetLabel, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> FindParentByID(int id, IReadOnlyCollection<INetSuiteMetadataItem> list)
        {
            return FindParentInternal(list.Where(item => item.Id == id).ToReadOnly(), list);
        }

        private static IEnumerable<string> FindParentInternal(
            IReadOnlyCollection<INetSuiteMetadataItem> actualItemlist,
            IReadOnlyCollection<INetSuiteMetadataItem> list)
        {
            // Follows the same rules as the concrete-type FindParentInternal: it uses the first
            // item only and the first parent id that resolves, then recurses upward through
            // FindParentByID until no parent resolves. Parent links must be acyclic here as well.
            if (actualItemlist.Any())
            {
                var parentIds = actualItemlist.First().ParentIds;

                if (parentIds != null && parentIds.Count > 0)
                {
                    foreach (var parentId in parentIds)
                    {
                        var foundItem = list.FirstOrDefault(item => item.Id == parentId);
                        if (foundItem != null)
                        {
                            var labelsPath = new List<string> { foundItem.Label };

                            labelsPath.AddRange(FindParentByID(foundItem.Id, list));

                            return labelsPath;
                        }
                    }
                }
            }

            return Enumerable.Empty<string>();
        }

        internal static string GetFirstValidPathForItemById(int id, IReadOnlyCollection<INetSuiteMetadataItem> list)
        {
            List<INetSuiteMetadataItem> treeViewItems = new List<INetSuiteMetadataItem>();

            treeViewItems = list.ToList();

            string currentPath = string.Empty;

            List<string> labelsPath = new List<string>();

            // DefaultIfEmpty(null) turns no match into null, but Single throws
            // InvalidOperationException when two or more items share the id, so ids must be unique
            // here.
            INetSuiteMetadataItem foundItem = list.Where(item => item.Id == id).DefaultIfEmpty(null).Single();

            if (foundItem != null)
            {
                labelsPath.Add(foundItem.Label);

                // Ancestors are appended nearest first and the list is reversed, so the loop below
                // writes root first, with a backslash between labels and none at the end. Example:
                // the id of Cash, with parents Current then Assets, gives "Assets\Current\Cash";
                // an unknown id gives an empty string.
                labelsPath.AddRange(FindParentByID(id, treeViewItems));

                labelsPath.Reverse();

                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < labelsPath.Count; i++)
                {
                    sb.Append(labelsPath[i]);
                    if (i != labelsPath.Count - 1)
                    {
                        sb.Append(PathSeparator);
                    }
                }

                currentPath = sb.ToString();
            }

            return currentPath;
        }

        /// <summary>
        /// Creates an invalid account item with the given label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <returns>The invalid <see cref="AccountItem"/>.</returns>
        public static AccountItem GetInvalidAccountItem(string label)
        {
            // Delegates to AccountItem.CreateInvalid; restored account members use it as a
            // label-only placeholder.
            return AccountItem.CreateInvalid(label);
        }

        /// <summary>
        /// Creates an invalid metadata item with the given label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <returns>The invalid <see cref="MetaDataItem"/>.</returns>
        internal static MetaDataItem GetInvalidMetaDataItem(string label)
        {
            // Delegates to MetaDataItem.CreateInvalid; mapped values, connection defaults and
            // restored members all use it as a label-only placeholder.
            return MetaDataItem.CreateInvalid(label);
        }

        #endregion

        /// <summary>
        /// Image source paths by dimension type
        /// </summary>
        private static readonly IReadOnlyDictionary<NetSuiteDimensionType, string> ImageSourceByDimensionType = new Dictionary<NetSuiteDimensionType, string>
        {
            { NetSuiteDimensionType.Account, AccountDimensionImageSource },
            { NetSuiteDimensionType.Classification, ClassDimensionImageSource },
            { NetSuiteDimensionType.CustomSegment, CustomDimensionImageSource },
            { NetSuiteDimensionType.Department, DepartmentDimensionImageSource },
            { NetSuiteDimensionType.Entity, EntityDimensionImageSource },
            { NetSuiteDimensionType.Location, LocationDimensionImageSource }
        };
    }
}
