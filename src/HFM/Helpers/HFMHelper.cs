/*
 * Static helpers for an HFM data adaptor. One part turns string settings into a WCF WSHttpBinding
 * and converts security algorithm suites to and from their names. Another part turns flat metadata
 * or account lists into trees, where each member points to its parents by id, and gives each node
 * a slash-separated path of labels. The tree lookups search those trees by path; when the given
 * path fails, they rebuild a path from the flat list's parent ids and try once more. The remaining
 * helpers derive configuration keys, default POV values and placeholder members from stored
 * data-object configuration. The only shared state is read-only static data.
 */
namespace HFM.Helpers {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using System.Text;
    using System.Xml;

    using Common.Extensions;
    using Common.Helpers;
    using DataAdaptors.Common.Contracts;
    using GalveRia.HFMDataAdaptor.HFMWebService;
    using Properties;
    using global::Data;
    using HFM.Data;
    using Services.Contracts.Mapping;
    using HFM.Data.Interfaces;
    using HFM.Data.Hfm11121;

    /// <summary>
    /// Stateless: every member is static, and the only stored data are constants and a read-only
    /// map, so the methods can be called in any order.
    /// </summary>
    public static class HFMHelper {
        #region Fields

        internal const int ConnectionTimedOutValue = 30;
        internal const string RaWebServiceString = "/GalveRiaWebService.svc";
        /// <summary>
        /// WPF pack URIs for images in the GalveRia.HFM assembly. The connection image marks items
        /// built by GetConnectionDefaultFormattedItem, and the dimension images are used through
        /// ImageSourceByDimensionType or directly when creating members.
        /// </summary>
        internal const string ConnectionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/Connected.png";
        internal const string AccountDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmAccount.png";
        internal const string CustomDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmCustom.png";
        internal const string EntityDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmEntity.png";
        internal const string PeriodDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmPeriod.png";
        internal const string YearDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmYear.png";
        internal const string ScenarioDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmScenario.png";
        internal const string ViewDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmView.png";
        internal const string ValueDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmValue.png";
        internal const string IcpDimensionImageSource = "pack://application:,,,/GalveRia.HFM;component/Images/HfmIcp.png";

        /// <summary>
        /// Holds one image per dimension type, nine entries in all. GetPovDimensionImageSource
        /// indexes it directly, so a dimension type with no entry here makes that lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IReadOnlyDictionary<Enums.HFMDimensionType, string> ImageSourceByDimensionType =
            new Dictionary<Enums.HFMDimensionType, string> {
                { Enums.HFMDimensionType.Account, AccountDimensionImageSource },
                { Enums.HFMDimensionType.Custom, CustomDimensionImageSource },
                { Enums.HFMDimensionType.Entity, EntityDimensionImageSource },
                { Enums.HFMDimensionType.Period, PeriodDimensionImageSource },
                { Enums.HFMDimensionType.Year, YearDimensionImageSource },
                { Enums.HFMDimensionType.Scenario, ScenarioDimensionImageSource },
                { Enums.HFMDimensionType.View, ViewDimensionImageSource },
                { Enums.HFMDimensionType.Value, ValueDimensionImageSource },
                { Enums.HFMDimensionType.Icp, IcpDimensionImageSource }
            };

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a WSHttpBinding from five setting strings. The first four strings are enum names
        /// parsed through EnumHelper.ToEnum, and the fifth is a suite name resolved by
        /// GetSecurityAlgorithmSuite. Each call returns a new binding object.
        /// </summary>
        internal static System.ServiceModel.Channels.Binding GetHttpBinding(string securityMode, string transportClientCredentialType, string proxyCredentialType,
            string messageClientCredentialType, string algorithmSuite) {

            var mode = EnumHelper.ToEnum<SecurityMode>(securityMode);
            var transport = EnumHelper.ToEnum<HttpClientCredentialType>(transportClientCredentialType);
            var proxy = EnumHelper.ToEnum<HttpProxyCredentialType>(proxyCredentialType);
            var message = EnumHelper.ToEnum<MessageCredentialType>(messageClientCredentialType);
            // An unrecognised or null suite name does not fail here; GetSecurityAlgorithmSuite
            // falls back to SecurityAlgorithmSuite.Default.
            var suite = GetSecurityAlgorithmSuite(algorithmSuite);

            // Transport settings and message settings are both filled in whatever the mode; WCF
            // applies only the part that the chosen SecurityMode uses.
            var httpSecurity = new WSHttpSecurity {
                Mode = mode,
                Transport = new HttpTransportSecurity {
                    ClientCredentialType = transport,
                    ProxyCredentialType = proxy
                },
                Message = new NonDualMessageSecurityOverHttp {
                    ClientCredentialType = message,
                    AlgorithmSuite = suite
                }
            };

            // Close, open and send timeouts are one minute each, and the receive timeout is ten
            // minutes. Incoming messages are capped at 10485760 bytes (10 × 1024 × 1024) and the
            // buffer pool at 524288 bytes (512 × 1024). The reader quotas limit XML depth to 32
            // and string content to 8192 characters, so a larger response makes the call fail.
            var binding = new WSHttpBinding {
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
                ReaderQuotas = new XmlDictionaryReaderQuotas {
                    MaxDepth = 32,
                    MaxStringContentLength = 8192,
                    MaxArrayLength = 16384,
                    MaxBytesPerRead = 4096,
                    MaxNameTableCharCount = 16384
                },
                Security = httpSecurity
            };

            // A reliable, ordered session is switched on only when security mode is None. For
            // every other mode the binding's default reliable-session settings stay in place.
            if (Equals(httpSecurity.Mode, SecurityMode.None)) {
                binding.ReliableSession = new OptionalReliableSession {
                    Enabled = true,
                    Ordered = true
                };
            }

            return binding;
        }

        /// <summary>
        /// Gets the security algorithm suite.
        /// </summary>
        public static SecurityAlgorithmSuite GetSecurityAlgorithmSuite(string algorithmSuite) {
            // The match is exact and case-sensitive. Any other string, including null, which a C#
            // switch routes to default without throwing, yields Default. For example "basic256"
            // gives Default, not Basic256.
            var result = SecurityAlgorithmSuite.Default;

            switch (algorithmSuite) {
                case "Basic128":
                    result = SecurityAlgorithmSuite.Basic128;
                    break;

                case "Basic128Rsa15":
                    result = SecurityAlgorithmSuite.Basic128Rsa15;
                    break;

                case "Basic128Sha256":
                    result = SecurityAlgorithmSuite.Basic128Sha256;
                    break;

                case "Basic128Sha256Rsa15":
                    result = SecurityAlgorithmSuite.Basic128Sha256Rsa15;
                    break;

                case "Basic192":
                    result = SecurityAlgorithmSuite.Basic192;
                    break;

                case "Basic192Rsa15":
                    result = SecurityAlgorithmSuite.Basic192Rsa15;
                    break;

                case "Basic192Sha256":
                    result = SecurityAlgorithmSuite.Basic192Sha256;
                    break;

                case "Basic192Sha256Rsa15":
                    result = SecurityAlgorithmSuite.Basic192Sha256Rsa15;
                    break;

                case "Basic256":
                    result = SecurityAlgorithmSuite.Basic256;
                    break;

                case "Basic256Rsa15":
                    result = SecurityAlgorithmSuite.Basic256Rsa15;
                    break;

                case "Basic256Sha256":
                    result = SecurityAlgorithmSuite.Basic256Sha256;
                    break;

                case "Basic256Sha256Rsa15":
                    result = SecurityAlgorithmSuite.Basic256Sha256Rsa15;
                    break;

                case "Default":
                    result = SecurityAlgorithmSuite.Default;
                    break;

                case "TripleDes":
                    result = SecurityAlgorithmSuite.TripleDes;
                    break;

                case "TripleDesRsa15":
                    result = SecurityAlgorithmSuite.TripleDesRsa15;
                    break;

                case "TripleDesSha256":
                    result = SecurityAlgorithmSuite.TripleDesSha256;
                    break;

                case "TripleDesSha256Rsa15":
                    result = SecurityAlgorithmSuite.TripleDesSha256Rsa15;
                    break;

                // The explicit "Default" case and this fallback give the same value, so callers
                // cannot tell an unknown name from a real Default.
                default:
                    result = SecurityAlgorithmSuite.Default;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Inverse of GetSecurityAlgorithmSuite. It matches by reference against the static
        /// SecurityAlgorithmSuite properties, so only instances taken from those properties are
        /// recognised; any other instance, or null, yields "Default".
        /// </summary>
        public static string GetSecurityAlgorithmSuiteString(SecurityAlgorithmSuite algorithmSuite) {
            string result = "Default";

            // There is no else chain, so every test runs. Because the instances are distinct, at
            // most one of them assigns the result.
            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic128)) {
                result = "Basic128";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic128Rsa15)) {
                result = "Basic128Rsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic128Sha256)) {
                result = "Basic128Sha256";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic128Sha256Rsa15)) {
                result = "Basic128Sha256Rsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic192)) {
                result = "Basic192";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic192Rsa15)) {
                result = "Basic192Rsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic192Sha256)) {
                result = "Basic192Sha256";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic192Sha256Rsa15)) {
                result = "Basic192Sha256Rsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic256)) {
                result = "Basic256";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic256Rsa15)) {
                result = "Basic256Rsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic256Sha256)) {
                result = "Basic256Sha256";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Basic256Sha256Rsa15)) {
                result = "Basic256Sha256Rsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.Default)) {
                result = "Default";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.TripleDes)) {
                result = "TripleDes";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.TripleDesRsa15)) {
                result = "TripleDesRsa15";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.TripleDesSha256)) {
                result = "TripleDesSha256";
            }

            if (ReferenceEquals(algorithmSuite, SecurityAlgorithmSuite.TripleDesSha256Rsa15)) {
                result = "TripleDesSha256Rsa15";
            }

            return result;
        }

        /// <summary>
        /// Picks the icon for a POV by its DimensionType through ImageSourceByDimensionType.
        /// </summary>
        internal static string GetPovDimensionImageSource(HfmPov pov) {
            return ImageSourceByDimensionType[pov.DimensionType];
        }

        /// <summary>
        /// Generates MemberTree by using all objects from the collection.
        /// </summary>
        internal static List<CustomHFMMetadataCacheItem> GenerateTree(IReadOnlyCollection<object> collection, string imageSource, Enums.HFMItemType hfmItemType) {
            // Builds the forest in four passes: wrap every object, link each member to its
            // parents, collect the roots, then set paths and sort. A member with several parents
            // appears once under each of them, as clones.
            List<CustomHFMMetadataCacheItem> result = new List<CustomHFMMetadataCacheItem>();

            // Keyed by the invariant-culture string of the item Id. Each list starts with the
            // original wrapper, and the clones made for extra parents are appended after it.
            var cacheItems = new Dictionary<string, List<CustomHFMMetadataCacheItem>>();

            // Dictionary.Add throws ArgumentException when two objects produce the same Id, so
            // here a duplicate Id aborts the whole tree build.
            foreach (var item in collection) {
                var memberList = new List<CustomHFMMetadataCacheItem>();
                var memberTree = new CustomHFMMetadataCacheItem(imageSource) {
                    MetadataCacheItem = MetaDataItem.Create(item, hfmItemType)
                };

                memberList.Add(memberTree);

                cacheItems.Add(memberTree.MetadataCacheItem.Id.ToString(CultureInfo.InvariantCulture), memberList);
            }

            // Only the dictionary's value lists are changed inside this loop, never its keys, so
            // enumerating Keys stays valid. Only the first entry of each list is linked from its
            // ParentIds.
            foreach (var key in cacheItems.Keys) {
                var memberList = cacheItems[key];

                var member = memberList[0];

                // ParentIds are processed in order. For example, item 5 with ParentIds [1, 2],
                // both present: the original joins 1's children with Parent "1", then a clone
                // joins 2's children with Parent "2", and list "5" becomes [original, clone].
                foreach (var parentId in member.MetadataCacheItem.ParentIds) {
                    if (cacheItems.ContainsKey(parentId.ToString(CultureInfo.InvariantCulture))) {
                        var parentList = cacheItems[parentId.ToString(CultureInfo.InvariantCulture)];

                        // The child is attached to every copy of the parent that is in the
                        // parent's list at that moment. Copies the parent gains later in the loop
                        // do not receive this child.
                        foreach (var parent in parentList) {

                            // The first parent found takes the original instance. Once Parent has
                            // been set, including to the blank " " marker below, each further
                            // parent gets a clone instead.
                            if (string.IsNullOrEmpty(member.Parent)) {
                                member.Parent = parent.MetadataCacheItem.Id.ToString(CultureInfo.InvariantCulture);

                                parent.Children.Add(member);

                            } else {
                                var newMember = (CustomHFMMetadataCacheItem)member.Clone();

                                cacheItems[key].Add(newMember);

                                newMember.Parent = parent.MetadataCacheItem.Id.ToString(CultureInfo.InvariantCulture);

                                parent.Children.Add(newMember);
                            }
                        }
                    } else {
                        // A parent id that is absent from the collection leaves a blank, non-empty
                        // marker. This stops the member from being treated as unset, and the root
                        // pass still counts it as a root because the value trims to empty.
                        member.Parent = " ";
                    }
                }
            }

            // Roots are the wrappers, originals or clones, whose Parent is blank after trimming,
            // that is, members whose parent ids matched nothing.
            foreach (var key in cacheItems.Keys) {
                foreach (var item in cacheItems[key]) {
                    if (string.IsNullOrEmpty(item.Parent.Trim())) {
                        result.Add(item);
                    }
                }
            }

            // Each root's path is just its label. The recursion then prefixes every descendant
            // with its parent's path and sorts each children collection by Order.
            foreach (var item in result) {
                item.Path = item.MetadataCacheItem.Label.ToString();
                SetPathInChildren(item);
            }

            // The roots themselves are sorted by Order last, after all paths have been set.
            result = new List<CustomHFMMetadataCacheItem>(result.OrderBy(item => item.Order));

            return result;
        }

        /// <summary>
        /// Sets custom HFM treeviewitem path =>
        /// child item path contains full hierarchy path concatenated: e.g. parentpath/childpath.
        /// </summary>
        private static void SetPathInChildren(CustomHFMMetadataCacheItem treeviewItem) {
            // Depth-first. The children collection is replaced with a new ObservableCollection
            // sorted by Order, so the node ends up holding a sorted copy rather than its old
            // collection.
            string parentpath = treeviewItem.Path;

            treeviewItem.Children = new ObservableCollection<IHFMCacheItem>(treeviewItem.Children.OrderBy(item => item.Order));

            // The cast assumes every child is a CustomHFMMetadataCacheItem, which GenerateTree
            // ensures because it only links wrappers of that type.
            foreach (CustomHFMMetadataCacheItem tvitem in treeviewItem.Children) {
                tvitem.Path = string.Format("{0}/{1}", parentpath, tvitem.MetadataCacheItem.Label);
                SetPathInChildren(tvitem);
            }
        }

        /// <summary>
        /// Same four passes as GenerateTree, but over account items. Objects that
        /// AccountItem.CanCreateAccountItem rejects are skipped.
        /// </summary>
        internal static List<CustomHFMAccountCacheItem> GenerateAccountTree(IReadOnlyCollection<object> collection, string imageSource, Enums.HFMItemType hfmItemType) {

            List<CustomHFMAccountCacheItem> result = new List<CustomHFMAccountCacheItem>();

            var cacheItems = new Dictionary<string, List<CustomHFMAccountCacheItem>>();

            foreach (var item in collection) {
                // Any exception thrown while wrapping or adding one object is swallowed, and only
                // that object is dropped. This includes the ArgumentException from a duplicate Id,
                // so the first object with a given Id wins and the loop carries on.
                try {
                    var memberList = new List<CustomHFMAccountCacheItem>();
                    if (AccountItem.CanCreateAccountItem(item, hfmItemType)) {
                        var memberTree = new CustomHFMAccountCacheItem(imageSource) {
                            AccountCacheItem = AccountItem.Create(item, hfmItemType)
                        };

                        memberList.Add(memberTree);

                        cacheItems.Add(memberTree.AccountCacheItem.Id.ToString(CultureInfo.InvariantCulture), memberList);
                    }
                }
                catch {
                    
                }
            }

            foreach (var key in cacheItems.Keys) {
                var memberList = cacheItems[key];

                var member = memberList[0];

                // The parent linking, clone handling and blank-marker rules are the same as in
                // GenerateTree; see the comments there.
                foreach (var parentId in member.AccountCacheItem.ParentIds) {
                    if (cacheItems.ContainsKey(parentId.ToString(CultureInfo.InvariantCulture))) {
                        var parentList = cacheItems[parentId.ToString(CultureInfo.InvariantCulture)];

                        foreach (var parent in parentList) {

                            if (string.IsNullOrEmpty(member.Parent)) {
                                member.Parent = parent.AccountCacheItem.Id.ToString(CultureInfo.InvariantCulture);

                                parent.Children.Add(member);

                            } else {
                                var newMember = (CustomHFMAccountCacheItem)member.Clone();

                                cacheItems[key].Add(newMember);

                                newMember.Parent = parent.AccountCacheItem.Id.ToString(CultureInfo.InvariantCulture);

                                parent.Children.Add(newMember);
                            }
                        }
                    } else {
                        member.Parent = " ";
                    }
                }
            }

            foreach (var key in cacheItems.Keys) {
                foreach (var item in cacheItems[key]) {
                    // IsNullOrWhiteSpace makes a null Parent count as a root, as well as an empty
                    // or " " one.
                    if (string.IsNullOrWhiteSpace(item.Parent)) {
                        result.Add(item);
                    }
                }
            }

            foreach (var item in result) {
                item.Path = item.AccountCacheItem.Label.ToString();
                SetPathInAccountChildren(item);
            }

            result = new List<CustomHFMAccountCacheItem>(result.OrderBy(item => item.Order));

            return result;
        }

        /// <summary>
        /// Account version of SetPathInChildren. It sorts children by Order into a new collection
        /// and sets each path to parentpath/label, recursing down the tree.
        /// </summary>
        private static void SetPathInAccountChildren(CustomHFMAccountCacheItem treeviewItem) {
            string parentpath = treeviewItem.Path;

            treeviewItem.Children = new ObservableCollection<IHFMCacheItem>(treeviewItem.Children.OrderBy(item => item.Order));

            foreach (CustomHFMAccountCacheItem tvitem in treeviewItem.Children) {
                tvitem.Path = string.Format("{0}/{1}", parentpath, tvitem.AccountCacheItem.Label);
                SetPathInAccountChildren(tvitem);
            }
        }

        /// <summary>
        /// Overload for concrete cache items. They are wrapped as IHfmMetadataItem proxies, and the
        /// lookup then allows one path-restoring retry.
        /// </summary>
        internal static CustomHFMMetadataCacheItem TryGetCustomMetadataCacheItemFromTree(string path, IEnumerable<CustomHFMMetadataCacheItem> items,
            IReadOnlyCollection<HFMMetadataCacheItem> cacheItems) {
            return TryGetCustomMetadataCacheItemFromTree(path, items, ToProxies(cacheItems));
        }

        internal static CustomHFMMetadataCacheItem TryGetCustomMetadataCacheItemFromTree(string path, IEnumerable<CustomHFMMetadataCacheItem> items,
            IReadOnlyCollection<IHfmMetadataItem> cacheItems) {
            return TryGetCustomCacheItemFromTree(path, items.ToReadOnly(), cacheItems, TryGetCustomCacheItemFromChildren, tryRestorePath: true);
        }

        /// <summary>
        /// Account version. The flat cache items are converted with ToProxies, then searched
        /// through the same generic lookup as metadata items.
        /// </summary>
        internal static CustomHFMAccountCacheItem TryGetCustomAccountCacheItemFromTree(string path, IEnumerable<CustomHFMAccountCacheItem> items,
            IReadOnlyCollection<HFMAccountCacheItem> cacheItems) {
            return TryGetCustomAccountCacheItemFromTree(path, items, ToProxies(cacheItems));
        }

        internal static CustomHFMAccountCacheItem TryGetCustomAccountCacheItemFromTree(string path, IEnumerable<CustomHFMAccountCacheItem> items,
            IReadOnlyCollection<IHfmMetadataItem> cacheItems) {
            return TryGetCustomCacheItemFromTree(path, items.ToReadOnly(), cacheItems, TryGetCustomCacheItemFromChildren, tryRestorePath: true);
        }

        /// <summary>
        /// Wraps each item in HfmMetadataCacheItemProxy so the generic lookup and path rebuilding
        /// can work on IHfmMetadataItem. The result is materialised once through ToReadOnly.
        /// </summary>
        private static IReadOnlyCollection<IHfmMetadataItem> ToProxies(IEnumerable<HFMMetadataCacheItem> cacheItems) {
            return cacheItems
                .Select(i => new HfmMetadataCacheItemProxy(i))
                .ToReadOnly();
        }

        /// <summary>
        /// Only the last two labels of the path matter. The second-to-last label is found anywhere
        /// in the tree, and the last label is then searched within that node's whole subtree. For
        /// "A/B/C", the first node labelled B is found, then the first C below it; A is ignored.
        /// </summary>
        private static T TryGetCustomCacheItemFromTree<T>(string path, IReadOnlyCollection<T> items, IReadOnlyCollection<IHfmMetadataItem> cacheItems,
            Func<IEnumerable<T>, string, T> tryGetCustomCacheItemFromChildren, bool tryRestorePath)
            where T : class, IHFMCacheItem {
            var labelsCollection = GetLabelsFromPath(path);
            // An empty or whitespace path, or an empty tree, returns null before any searching is
            // done.
            if (labelsCollection.Count == 0 || !items.Any()) {
                return default(T);
            }

            var currentLabel = labelsCollection.Last();
            // The target label must exist in the flat list by exact, case-sensitive comparison.
            // Otherwise the result is null, with no tree search and no retry.
            if (!ContainsItemWithLabel(cacheItems, currentLabel)) {
                return default(T);
            }

            // A single-label path is searched across the whole tree. The first node with that
            // label wins.
            if (labelsCollection.Count == 1) {
                return tryGetCustomCacheItemFromChildren(items, labelsCollection.Single());
            }

            var parentNode = TryGetParentNode(labelsCollection, items, tryGetCustomCacheItemFromChildren);
            if (parentNode != null) {
                var foundChildren = tryGetCustomCacheItemFromChildren(parentNode.Children.Cast<T>().ToReadOnly(), currentLabel);
                if (foundChildren != null) {
                    return foundChildren;
                }
            }

            // When the retry flag is off, as in the recursive call below, a failed lookup ends
            // here. This allows exactly one retry.
            if (!tryRestorePath) {
                return default(T);
            }

            // Rebuilds a root-first path from the first flat item with this label and its chain of
            // first-found parents, then searches again with that path. If the label cannot be
            // found, the rebuilt path is empty and the retry returns null.
            var fixedPath = GetFirstValidPathForItemByLabel(currentLabel, cacheItems);
            return TryGetCustomCacheItemFromTree(fixedPath, items, cacheItems, tryGetCustomCacheItemFromChildren, tryRestorePath: false);
        }

        private static bool ContainsItemWithLabel(IEnumerable<IHfmMetadataItem> items, string label) {
            return items.Any(cacheItem => cacheItem.Label == label);
        }

        /// <summary>
        /// Precondition: labelsCollection has at least two entries, since index Count − 2 is the
        /// parent label. The caller checks Count == 1 first and returns early in that case.
        /// </summary>
        private static T TryGetParentNode<T>(IReadOnlyList<string> labelsCollection, IReadOnlyCollection<T> items, Func<IReadOnlyCollection<T>, string, T> getCustomCacheItemFromChildren)
            where T : class, IHFMCacheItem {
            var parentLabel = labelsCollection[labelsCollection.Count - 2];
            return getCustomCacheItemFromChildren(items, parentLabel);
        }

        /// <summary>
        /// Breadth first at each level: every sibling's label is checked (exact, case-sensitive)
        /// before any child is visited.
        /// </summary>
        private static T TryGetCustomCacheItemFromChildren<T>(IEnumerable<T> items, string parentLabel) where T : class, IHFMCacheItem {
            var result = new List<T>(items);

            var metadataCacheItem = result.FirstOrDefault(item => item.Label == parentLabel);

            if (metadataCacheItem == null) {
                // The Select is lazy, so FirstOrDefault stops descending at the first subtree that
                // returns a match. Cast<T> throws if a child is not a T.
                var childItems = result
                    .Select(item => TryGetCustomCacheItemFromChildren(item.Children.Cast<T>(), parentLabel));

                metadataCacheItem = childItems.FirstOrDefault(foundItem => foundItem != null);
            }

            return metadataCacheItem;
        }

        /// <summary>
        /// Extension method. A null, empty or whitespace path gives an empty list; anything else is
        /// split on "/" through StringHelper.Split.
        /// </summary>
        internal static IReadOnlyList<string> GetLabelsFromPath(this string path) {
            if (string.IsNullOrWhiteSpace(path)) {
                return new string[0];
            }

            return StringHelper.Split(path, "/");
        }

        /// <summary>
        /// Builds a root-first label path for an Id using each item's first-found parent. For
        /// example, C (id 3) with parent B (2), whose parent is A (1), collects [C, B, A] and
        /// reverses it to "A/B/C". An unknown Id gives an empty string.
        /// </summary>
        internal static string GetFirstValidPathForItemById(int id, IReadOnlyCollection<HFMMetadataCacheItem> list) {
            var copiedlist = new List<HFMMetadataCacheItem>();
            copiedlist = list.ToList();
            string result = string.Empty;
            List<string> labelList = new List<string>();

            // If several items share the Id, the first one is used for its label. The parent walk
            // below also starts from the first match.
            var foundItem = list.Where(item => item.Id == id).FirstOrDefault();

            if (foundItem != null) {
                labelList.Add(foundItem.Label);

                // Ancestor labels come back nearest first, so the list is reversed to put the root
                // first.
                labelList.AddRange(FindParentByID(id, copiedlist));
                labelList.Reverse();

                StringBuilder sb = new StringBuilder();

                for (int index = 0; index < labelList.Count; index++) {
                    sb.Append(labelList[index]);
                    if (index != labelList.Count - 1) {
                        sb.Append("/");
                    }
                }

                result = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// Uses the first item whose label matches exactly and walks its first-found parents,
        /// giving for example "A/B/C". A label that matches no item gives an empty string.
        /// </summary>
        internal static string GetFirstValidPathForItemByLabel(string label, IReadOnlyCollection<HFMMetadataCacheItem> cacheItems) {
            var foundItem = cacheItems.FirstOrDefault(item => item.Label == label);

            if (foundItem == null) {
                return string.Empty;
            }

            return string.Join("/", GetLabelPath(label, foundItem, cacheItems));
        }

        /// <summary>
        /// Asks the mapping service for the value mapped to this data object, connection and
        /// document, and wraps that value as a mapping member.
        /// </summary>
        internal static CustomHFMMetadataCacheItem GetMappedItem(MappingIdentifierType mappingType, IRatDocument document, IGenericDataObject dataObject, IMappingService mappingService, IGenericDataConnection connection) {
            var val = mappingService.GetMappedValue(mappingType, dataObject, connection, document);
            return CustomHFMMetadataCacheItem.CreateDataObjectMappingMember(val);
        }

        /// <summary>
        /// Formats the resource text with the given value and wraps the result in an invalid
        /// metadata item with the connection icon, so it works only as a display entry.
        /// </summary>
        internal static CustomHFMMetadataCacheItem GetConnectionDefaultFormattedItem(string val) {
            string label = string.Format(Resources.HFMDataAdaptorConfigurationViewModelConnectionDefault, val);
            return new CustomHFMMetadataCacheItem(ConnectionImageSource) {
                MetadataCacheItem = GetInvalidMetaDataItem(label)
            };
        }

        internal static string GetConnectionDefaultViewItem(IDictionary<string, string> dictionary) {
            // The key must be present, otherwise First throws InvalidOperationException. A null or
            // empty value is shown as "-".
            string result = dictionary.Where(k => k.Key == "POV_View").ToList().First().Value;
            string empty = "-";

            if (string.IsNullOrEmpty(result)) {
                result = empty;
            }

            return result;
        }

        /// <summary>
        /// Same rules as the view default: the "POV_ICP" key must exist, and an empty value becomes
        /// "-".
        /// </summary>
        internal static string GetConnectionDefaultICPItem(IDictionary<string, string> dictionary) {
            string result = dictionary.Where(k => k.Key == "POV_ICP").ToList().First().Value;
            string empty = "-";

            if (string.IsNullOrEmpty(result)) {
                result = empty;
            }

            return result;
        }

        /// <summary>
        /// Same rules for "POV_Scenario": the key must exist, and an empty value becomes "-".
        /// </summary>
        internal static string GetConnectionDefaultScenarioItem(IDictionary<string, string> dictionary) {
            string result = dictionary.Where(k => k.Key == "POV_Scenario").ToList().First().Value;
            string empty = "-";

            if (string.IsNullOrEmpty(result)) {
                result = empty;
            }

            return result;
        }

        /// <summary>
        /// Returns a new list of all 17 suites handled by GetSecurityAlgorithmSuite, with Default
        /// first. Each call gives a separate list that the caller may change.
        /// </summary>
        internal static List<SecurityAlgorithmSuite> GetAlgorithmSuites() {
            return new List<SecurityAlgorithmSuite> {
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
        /// Dimensions other than Custom take their path key from their HfmPov entry. A custom
        /// dimension uses the key of the first mapping whose value equals its unique name, plus
        /// "Path"; for example {"Custom1": "Products"} with "Products" gives "Custom1Path".
        /// </summary>
        internal static string GetPathConfigKey(Enums.HFMDimensionType dimensionType, string customDimensionUniqueName, IDictionary<string, string> customDimensionMappings) {
            if (dimensionType != Enums.HFMDimensionType.Custom) {
                return HfmPov.Find(dimensionType).DataObjectPath;
            }

            // If no mapping matches, FirstOrDefault returns a default pair whose Key is null, and
            // the result is just "Path".
            string key = customDimensionMappings.FirstOrDefault(m => m.Value == customDimensionUniqueName).Key;
            return key + "Path";
        }

        /// <summary>
        /// Same scheme as GetPathConfigKey, but with the "Label" suffix and the HfmPov
        /// DataObjectLabel.
        /// </summary>
        internal static string GetLabelConfigKey(Enums.HFMDimensionType dimensionType, string customDimensionUniqueName, IDictionary<string, string> customDimensionMappings) {
            if (dimensionType != Enums.HFMDimensionType.Custom) {
                return HfmPov.Find(dimensionType).DataObjectLabel;
            }

            string key = customDimensionMappings.FirstOrDefault(m => m.Value == customDimensionUniqueName).Key;
            return key + "Label";
        }

        /// <summary>
        /// Returns null for a null or empty hierarchy, and also when the first element is not an
        /// IHFMCacheItem.
        /// </summary>
        internal static IHFMCacheItem SelectFirstMemberFromHierarchy(ObservableCollection<object> hierarchy) {
            if (hierarchy != null && hierarchy.Count > 0) {
                var firstMember = hierarchy.First();
                return firstMember as IHFMCacheItem;
            }

            return null;
        }

        /// <summary>
        /// Rebuilds a placeholder member from the path stored in the data object's configuration.
        /// Its label is the last path segment, and it is marked invalid so it can be shown before
        /// real metadata is loaded.
        /// </summary>
        internal static IHFMCacheItem CreateOldHFMMember(IGenericDataObject dataObject, Enums.HFMDimensionType dimensionType, string customDimensionUniqueName,
            IDictionary<string, string> dimensionMappings) {
            string path;
            string label;
            // For a custom dimension, a missing configuration entry gives an empty path rather
            // than an error. For other dimensions the configuration indexer is used directly, so
            // the entry is expected to exist.
            if (dimensionType == Enums.HFMDimensionType.Custom) {
                var pathConfigKey = GetPathConfigKey(dimensionType, customDimensionUniqueName, dimensionMappings);
                if (!dataObject.Configuration.TryGetValue(pathConfigKey, out path)) {
                    path = string.Empty;
                }
            } else {
                path = dataObject.Configuration[HfmPov.Find(dimensionType).DataObjectPath];
            }

            // The label is the last segment of the path. An empty path gives an empty label.
            label = GetLabelsFromPath(path).LastOrDefault() ?? string.Empty;

            // Account is the only dimension that gets an account wrapper; every other dimension,
            // including Custom, gets a metadata wrapper built from the dimension type.
            if (dimensionType == Enums.HFMDimensionType.Account) {
                return new CustomHFMAccountCacheItem(AccountDimensionImageSource) {
                    Path = path,
                    AccountCacheItem = GetInvalidAccountItem(label)
                };
            } else {
                return new CustomHFMMetadataCacheItem(dimensionType) {
                    Path = path,
                    MetadataCacheItem = GetInvalidMetaDataItem(label)
                };
            }
        }

        /// <summary>
        /// Fixed key names for the standard dimensions. For Custom, the matching mapping key is
        /// prefixed, and with no match the key is just "ItemType"; an enum value not listed returns
        /// an empty string.
        /// </summary>
        internal static string GetConfigKeyForItemType(Enums.HFMDimensionType hfmDimensionType, string customDimensionUniqueName, IDictionary<string, string> customDimensionMappings) {
            switch (hfmDimensionType) {
                case Enums.HFMDimensionType.Account:
                    return "AccountItemType";

                case Enums.HFMDimensionType.Entity:
                    return "EntityItemType";

                case Enums.HFMDimensionType.Period:
                    return "PeriodItemType";

                case Enums.HFMDimensionType.Year:
                    return "YearItemType";

                case Enums.HFMDimensionType.Scenario:
                    return "ScenarioItemType";

                case Enums.HFMDimensionType.View:
                    return "ViewItemType";

                case Enums.HFMDimensionType.Value:
                    return "ValueItemType";

                case Enums.HFMDimensionType.Icp:
                    return "IcpItemType";

                case Enums.HFMDimensionType.Custom:
                    var mapping = customDimensionMappings.FirstOrDefault(ma => ma.Value == customDimensionUniqueName);
                    return mapping.Key + "ItemType";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Proxy counterpart of the public overload: the first exact label match and its
        /// first-found parent chain, joined root-first with "/". Empty when the label is not found.
        /// </summary>
        private static string GetFirstValidPathForItemByLabel(string label, IReadOnlyCollection<IHfmMetadataItem> cacheItems) {
            var foundItem = cacheItems.FirstOrDefault(item => item.Label == label);

            if (foundItem == null) {
                return string.Empty;
            }

            return string.Join("/", GetLabelPath(label, foundItem, cacheItems));
        }

        private static IEnumerable<string> GetLabelPath(string label, IHfmMetadataItem foundItem, IReadOnlyCollection<IHfmMetadataItem> cacheItems) {
            // Yields the item's label followed by its ancestors, nearest first, and then reverses
            // the sequence so the root comes first.
            return EnumerableExtensions.Yield(foundItem.Label).Concat(FindParentLabel(label, cacheItems)).Reverse();
        }

        private static IEnumerable<string> FindParentLabel(string label, IReadOnlyCollection<IHfmMetadataItem> list) {
            return FindParentInternal(list.Where(item => item.Label == label).ToReadOnly(), list);
        }

        /// <summary>
        /// Used only by FindByLabel. The ordinal, case-insensitive comparison there differs from
        /// the exact comparisons used in the tree lookups.
        /// </summary>
        private static bool AreLabelsEqual(string currentLabel, string targetLabel) {
            return string.Equals(currentLabel, targetLabel, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<string> FindParentByID(int id, IReadOnlyCollection<IHfmMetadataItem> list) {
            return FindParentInternal(list.Where(item => item.Id == id).ToReadOnly(), list);
        }

        /// <summary>
        /// Walks upward from the first item in actualItemlist. At each level, the first ParentId
        /// found in the list is followed and the rest are ignored; the labels come back nearest
        /// ancestor first. No item, no ParentIds, or no parent present all give an empty sequence.
        /// </summary>
        private static IEnumerable<string> FindParentInternal(IReadOnlyCollection<IHfmMetadataItem> actualItemlist, IReadOnlyCollection<IHfmMetadataItem> list) {
            if (!actualItemlist.Any()) {
                return Enumerable.Empty<string>();
            }

            var parents = actualItemlist.First().ParentIds;

            if (parents != null && parents.Count > 0) {
                foreach (int pId in parents) {
                    var foundParent = list.FirstOrDefault(item => item.Id == pId);

                    if (foundParent != null) {
                        var labelList = new List<string> { foundParent.Label };

                        // The recursion follows parents until an item has no parent in the list.
                        labelList.AddRange(FindParentByID(foundParent.Id, list));

                        return labelList;
                    }
                }
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Proxy version of the path-by-Id builder. Single throws InvalidOperationException when
        /// more than one item has the Id, while an unknown Id gives an empty string.
        /// </summary>
        internal static string GetFirstValidPathForItemById(int id, IReadOnlyCollection<IHfmMetadataItem> list) {
            var copiedlist = new List<IHfmMetadataItem>();
            copiedlist = list.ToList();
            string result = string.Empty;
            var labelList = new List<string>();

            var foundItem = list.Where(item => item.Id == id).DefaultIfEmpty(null).Single();

            if (foundItem != null) {
                labelList.Add(foundItem.Label);

                labelList.AddRange(FindParentByID(id, copiedlist));
                labelList.Reverse();

                var sb = new StringBuilder();

                for (int index = 0; index < labelList.Count; index++) {
                    sb.Append(labelList[index]);
                    if (index != labelList.Count - 1) {
                        sb.Append("/");
                    }
                }

                result = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// These lookups compare labels ordinally and ignore case, and return the first match or
        /// null. For example "revenue" finds an item labelled "Revenue".
        /// </summary>
        public static IHfmMetadataItem FindByLabel(this IEnumerable<IHfmMetadataItem> metadataItems, string label) {
            return metadataItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        public static IHfmAccountMetadata FindByLabel(this IEnumerable<IHfmAccountMetadata> accountMetadataItems, string label) {
            return accountMetadataItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        public static HFMMetadataCacheItem FindByLabel(this IEnumerable<HFMMetadataCacheItem> metadataCacheItems, string label) {
            return metadataCacheItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        public static HFMAccountCacheItem FindByLabel(this IEnumerable<HFMAccountCacheItem> accountCacheItems, string label) {
            return accountCacheItems.FirstOrDefault(i => AreLabelsEqual(i.Label, label));
        }

        /// <summary>
        /// Exact Id match. The first item wins, and null is returned when no item has that Id.
        /// </summary>
        public static HFMMetadataCacheItem FindById(this IEnumerable<HFMMetadataCacheItem> metadataCacheItems, int id) {
            return metadataCacheItems.FirstOrDefault(item => item.Id == id);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Creates a placeholder account item that carries only a label; CreateCustomOldHFMMember
        /// relies on it for stored paths.
        /// </summary>
        public static AccountItem GetInvalidAccountItem(string label) {
            return AccountItem.CreateInvalid(label);
        }

        private static IEnumerable<string> FindParentByID(int id, IReadOnlyCollection<HFMMetadataCacheItem> list) {
            return FindParentInternal(list.Where(item => item.Id == id).ToReadOnly(), list);
        }

        /// <summary>
        /// Concrete-type twin of the proxy walk: it follows the first ParentId present at each
        /// level and returns labels nearest ancestor first. It is empty when there is no starting
        /// item or no parent is found.
        /// </summary>
        private static IEnumerable<string> FindParentInternal(IReadOnlyCollection<HFMMetadataCacheItem> actualItemList, IReadOnlyCollection<HFMMetadataCacheItem> list) {
            if (!actualItemList.Any()) {
                return Enumerable.Empty<string>();
            }

            var parents = actualItemList.First().ParentIds;

            if (parents != null && parents.Any()) {
                foreach (int parentId in parents) {
                    var foundParent = list.FirstOrDefault(item => item.Id == parentId);

                    if (foundParent != null) {
                        var labelList = new List<string> { foundParent.Label };

                        labelList.AddRange(FindParentByID(foundParent.Id, list));

                        return labelList;
                    }
                }
            }

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Returns the item's label plus its ancestors, reversed to root-first order for joining
        /// with "/".
        /// </summary>
        private static IEnumerable<string> GetLabelPath(string label, HFMMetadataCacheItem foundItem, IReadOnlyCollection<HFMMetadataCacheItem> cacheItems) {
            return EnumerableExtensions.Yield(foundItem.Label).Concat(FindParentLabel(label, cacheItems)).Reverse();
        }

        private static IEnumerable<string> FindParentLabel(string label, IReadOnlyCollection<HFMMetadataCacheItem> list) {
            return FindParentInternal(list.Where(item => item.Label == label).ToReadOnly(), list);
        }

        /// <summary>
        /// Creates a placeholder metadata item that has only a label. It is used for connection
        /// defaults and for members rebuilt from configuration.
        /// </summary>
        internal static MetaDataItem GetInvalidMetaDataItem(string label) {
            return MetaDataItem.CreateInvalid(label);
        }

        #endregion
    }
}
