/*
 * Reads account balances from a remote REST service and returns them as formatted cell values,
 * signing every request with an OAuth 1.0 token-based header built by GetTBAHeaderString.
 * SetCredentials must run before any request, because each URL and header uses AccountId and
 * Token. GetApplicationMetadata must then fill MetaData, since CreateSearch reads it to turn each
 * cell's configured labels into ids. Each classification, department, location, subsidiary and
 * account id is widened to itself plus all its descendants before the search is posted.
 * GetCellData sends one search per call and GetCellsData sends many in a single request; Close
 * revokes the token.
 */
using Common.Extensions;
using EnsureThat;
using NetSuite.Constants;
using NetSuite.Data;
using NetSuite.Helpers;
using static NetSuite.Helpers.Enums;
using NetSuite.Mappers;
using NetSuite.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prism.Logging;
using Services.Contracts.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace NetSuite.WebServiceAdaptor
{
    public sealed class NetSuiteWebServiceAdaptor : IWebServiceAdaptor
    {
        private readonly IDataService _dataService;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Assign this only through MetaData, so that _mapper is rebuilt over the same cache each
        /// time.
        /// </summary>
        private NetSuiteMetadataCache _metadata;
        private NetSuiteDataMapper _mapper;

        private string _endpoint;

        // for NetSuite REST services
        private string Token { get; set; }
        /// <summary>
        /// TokenSecret is used only when signing; Token and AccountId also appear in the header and
        /// the URLs.
        /// </summary>
        private string TokenSecret { get; set; }
        private string AccountId { get; set; }

        NetSuiteMetadataCache MetaData
        {
            get
            {
                return _metadata;
            }
            set
            {
                _metadata = value;
                // Assigning null, as ClearMetadata does, still builds a new mapper, now over null
                // metadata.
                _mapper = new NetSuiteDataMapper(_metadata);
            }
        }

        public NetSuiteWebServiceAdaptor(IDataService dataService, ILoggerFacade logger)
        {
            this._dataService = dataService;
            this._logger = logger;
        }

        public void CreateAndOpenWebServiceClient()
        {

        }

        public void CreateAndOpenWebServiceClient(string endpoint)
        {
            // The overload called here keeps only the endpoint; the credentials it is given are
            // not read.
            CreateAndOpenWebServiceClient(endpoint, new Credentials("username", "password"));
        }

        public void CreateAndOpenWebServiceClient(string endpoint, Credentials credentials)
        {
            this._endpoint = endpoint;
        }

        /// <summary>
        /// Any failure in the request or parsing is logged and the cell comes back empty, as the
        /// connection gives back a cell it could not read, not as a zero balance.
        /// </summary>
        public object GetCellData(global::Data.IGenericDataObject dataObj, IDictionary<string, string> customDimensionMappings)
        {
            // This stays empty unless every step below succeeds, so a failed request yields an
            // empty value that is then formatted.
            string actualValue = string.Empty;
            try
            {
                var search = this.CreateSearch(dataObj);
                // The camel-case resolver sends property names with a lower-case first letter, so
                // StartDate goes out as startDate.
                HttpContent requestContent = new StringContent(JsonConvert.SerializeObject(search, new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                }), Encoding.UTF8, "application/json");
                HttpClient httpClient = new HttpClient();

                // AccountId is lower-cased into the URL template; a null AccountId throws here,
                // and the catch below logs it.
                string url = NetSuiteAppSettings.Current.GetRestServiceUrl(string.Format(Resources.NetSuiteGetBalanceRESTServiceURL, this.AccountId.ToLower()));
                // The header is signed over this exact method and URL, so both must match the
                // request that is actually sent.
                string oAuthHeaderString = this.GetTBAHeaderString("POST", url);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Resources.NetSuiteRestServiceHeaderScheme, oAuthHeaderString);

                var response = httpClient.PostAsync(url, requestContent).Result;
                response.EnsureSuccessStatusCode();
                string responseBody = response.Content.ReadAsStringAsync().Result;
                // Every returned entry is summed, and the result is written with the invariant
                // culture: balances 10.5 and -2 give "8.5".
                actualValue = JsonConvert.DeserializeObject<List<AccountValue>>(responseBody).Sum(accountValue => accountValue.Balance).ToString(NumberFormatInfo.InvariantInfo);
            }
            catch (Exception ex) { _logger.Error(string.Format("GetCellData : {0}", ex)); }

            return new global::Data.ValueItem
            {
                ActualValue = actualValue,
                FormattedValue = _dataService.GetFormatCultureBasedValue(string.Empty, dataObj.Type, actualValue)
            };
        }

        public List<string> GetChildSubsidaries(string parentSubsidiary)
        {
            // The requested id is always the first element, even when it is -1 because FindId
            // found no match.
            var subsidiaries = new List<string> { parentSubsidiary };

            // Throws FormatException when the text is not an integer; CreateSearch always passes
            // an int converted to text.
            var parentId = int.Parse(parentSubsidiary);
            // Find all subsidiaries whose parent ID matches the requested ID
            var parentIdChildSubsidiaries = MetaData.Entities.Where(x => x.ParentIds.Contains(parentId)).ToList();

            var queue = new Queue<NetSuiteMetadataCacheItem>();
            foreach (var s in parentIdChildSubsidiaries)
            {
                queue.Enqueue(s);
            }

            // walk-down the tree until all children are captured
            while (queue.Count > 0)
            {
                // This is a breadth-first walk with no visited set, so an entity that lists two
                // members of the subtree as parents is added once for each of them.
                var subsidiary = queue.Dequeue();
                // Find all child subsidiaries of the subsidiary we just popped off the queue.
                List<NetSuiteMetadataCacheItem> kids = MetaData.Entities.Where(x => x.ParentIds.Contains(subsidiary.Id)).ToList();
                foreach (var kid in kids)
                {
                    queue.Enqueue(kid);
                    subsidiaries.Add(kid.Id.ToString());
                }
            }

            return subsidiaries;
        }

        /// <summary>
        /// Returns copies of the descendants of parentAccountId plus a copy of that account itself.
        /// Each copy's ParentIds is extended with ids along the path it was reached by, and the
        /// copies keep the cached lists from being changed by AddRange.
        /// </summary>
        public List<NetSuiteMetadataCacheItem> GetChildAccounts(int parentAccountId)
        {
            // Find all accounts whose parent ID matches the requested ID
            var wholeChain = MetaData.Accounts.Where(x => x.ParentIds.Contains(parentAccountId)).ToList().Select(account => new NetSuiteMetadataCacheItem
            {
                Id = account.Id,
                ParentIds = new List<int>(account.ParentIds)
            }).ToList(); // deep copy

            // Add the active account we initialise with ...
            var queue = new Queue<NetSuiteMetadataCacheItem>(wholeChain);

            // First throws InvalidOperationException when the id is not in the cache, for example
            // -1 from FindId. GetCellData catches this, but GetCellsData does not.
            var activeAcct = MetaData.Accounts.First(x => x.Id == parentAccountId); // deep copy since we're manipulating parent info, but only for presentation
            NetSuiteMetadataCacheItem activeAcctCopy = new NetSuiteMetadataCacheItem
            {
                Id = activeAcct.Id
            };

            // The root copy is added after the queue is built, so it is returned but never walked.
            wholeChain.Add(activeAcctCopy);

            // walk-down the tree until all children are captured
            while (queue.Count > 0)
            {
                var acct = queue.Dequeue();

                List<int> acctParents;
                // ParentIds[0] throws when a dequeued copy has an empty parent list.
                if (acct.ParentIds[0] != parentAccountId)
                {
                    var acctOriginal = MetaData.Accounts.First(x => x.Id == acct.Id);
                    // acctParents is the same list object as acct.ParentIds, so the AddRange below
                    // also changes the copy already held in wholeChain.
                    acctParents = acct.ParentIds;
                    acctParents.AddRange(acctOriginal.ParentIds);
                }
                else
                {
                    acctParents = acct.ParentIds;
                }

                // Find all child accounts of the account we just popped off the queue.
                List<NetSuiteMetadataCacheItem> kids = MetaData.Accounts.Where(x => x.ParentIds.Contains(acct.Id)).ToList().Select(a => new NetSuiteMetadataCacheItem
                {
                    Id = a.Id,
                    ParentIds = new List<int>(a.ParentIds)
                }).ToList(); // deep copy

                foreach (var kid in kids)
                {
                    // Each child inherits the parent list of the account it was found under,
                    // appended after its own parents.
                    kid.ParentIds.AddRange(acctParents);
                    queue.Enqueue(kid);
                    wholeChain.Add(kid);
                }
            }

            return wholeChain;
        }

        public IReadOnlyList<global::Data.ValueItem> GetCellsData(IReadOnlyCollection<global::Data.IGenericDataObject> dataObjs, IDictionary<string, string> customDimensionMappings)
        {
            var valueItems = new List<global::Data.ValueItem>();
            // Each search expands its accounts, and CreateSearch can throw; nothing in this method
            // catches that, so one bad cell fails the whole batch.
            var searchRequests = dataObjs.Select(this.CreateSearch).ToList();
            HttpContent requestContent = new StringContent(JsonConvert.SerializeObject(searchRequests, new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            }), Encoding.UTF8, "application/json");
            HttpClient httpClient = new HttpClient();

            string url = NetSuiteAppSettings.Current.GetRestServiceUrl(string.Format(Resources.NetSuiteGetBalanceRESTServiceURL, this.AccountId.ToLower()));
            string oAuthHeaderString = this.GetTBAHeaderString("POST", url);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Resources.NetSuiteRestServiceHeaderScheme, oAuthHeaderString);

            var response = httpClient.PostAsync(url, requestContent).Result;
            response.EnsureSuccessStatusCode();
            string responseBody = response.Content.ReadAsStringAsync().Result;
            var accountValues = JsonConvert.DeserializeObject<List<AccountValue>>(responseBody);
            // One flag per response entry lets a repeated account be matched to a different entry
            // for each cell. If two cells both ask for account 40 and the response holds 40:5 and
            // then 40:7, the first cell gets 5 and the second gets 7.
            var taken = new bool[accountValues.Count];

            // Results are matched to cells by position, so searchRequests and dataObjs must
            // enumerate in the same order, which the Select above keeps.
            for (int i = 0; i < searchRequests.Count; i++)
            {
                string selectedAccount = searchRequests[i].Account[0];
                // The lookup throws when the response has no unused entry for an account. Unlike GetCellData,
                // this method does not catch that, so one missing entry fails every cell.
                var selectedAccountValue = accountValues[TakeIndex(accountValues, taken, selectedAccount)].Balance;
                // The expanded account list is summed starting from its first entry. Each lookup
                // consumes one response entry, so each id in the list must appear once per cell
                // that asks for it.
                for (int j = 1; j < searchRequests[i].Account.Count; j++)
                {
                    selectedAccountValue += accountValues[TakeIndex(accountValues, taken, searchRequests[i].Account[j])].Balance;
                }
                valueItems.Add(new global::Data.ValueItem
                {
                    // The invariant culture makes the decimal separator '.' whatever the current
                    // culture is.
                    ActualValue = selectedAccountValue.ToString(NumberFormatInfo.InvariantInfo),
                    FormattedValue = _dataService.GetFormatCultureBasedValue(string.Empty, dataObjs.ElementAt(i).Type, selectedAccountValue.ToString(NumberFormatInfo.InvariantInfo))
                });
            }

            return valueItems;
        }

        public bool IsCustomDimensionValidForAccount(int accountId, NetSuitePovInfo customDimensionInfo, NetSuitePovInfo customMemberInfo)
        {
            return true;
        }

        public bool OpenApplication(string domain, string user, string password, string cluster, string application)
        {
            // domain and password may be empty but not null; the other three must hold
            // non-whitespace text. No connection is made here.
            Ensure.That(domain, "domain").IsNotNull();
            Ensure.That(user, "user").IsNotNullOrWhiteSpace();
            Ensure.That(password, "password").IsNotNull();
            Ensure.That(cluster, "cluster").IsNotNullOrWhiteSpace();
            Ensure.That(application, "application").IsNotNullOrWhiteSpace();

            return true;
        }

        public object GetApplicationMetadata(string username, string password)
        {
            try
            {
                // When the request fails or throws, MetaData keeps its previous value, which may
                // be null, and that value is returned.
                string url = NetSuiteAppSettings.Current.GetRestServiceUrl(string.Format(Resources.NetSuiteMetadataRestServiceURL, AccountId.ToLower()));
                HttpClient httpClient = new HttpClient();
                string oAuthHeaderString = this.GetTBAHeaderString("GET", url);

                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Resources.NetSuiteRestServiceHeaderScheme, oAuthHeaderString);
                var response = httpClient.GetAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    string body = response.Content.ReadAsStringAsync().Result;
                    MetaData = JsonConvert.DeserializeObject<NetSuiteMetadataCache>(body); // MetaData now points to a different object !
                    // The chart of accounts comes from a second request. If that request fails,
                    // Accounts becomes an empty list while the rest of the metadata is kept.
                    MetaData.Accounts = GetChartOfAccounts();
                }
            }
            catch (Exception ex) { this._logger.Error(string.Format("GetApplicationMetadata : {0}", ex)); }
            
            return MetaData;
        }

        List<NetSuiteMetadataCacheItem> GetChartOfAccounts()
        {
            // Returned unchanged, so the result is empty on a failed status or on any exception.
            List<NetSuiteMetadataCacheItem> accounts = new List<NetSuiteMetadataCacheItem>();
            try
            {
                string url = NetSuiteAppSettings.Current.GetRestServiceUrl(string.Format(Resources.NetSuiteAccountsRestServiceURL, this.AccountId.ToLower()));
                HttpClient httpClient = new HttpClient();
                string oAuthHeaderString = this.GetTBAHeaderString("GET", url);

                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Resources.NetSuiteRestServiceHeaderScheme, oAuthHeaderString);
                var response = httpClient.GetAsync(url).Result;
                if (response.IsSuccessStatusCode)
                {
                    string body = response.Content.ReadAsStringAsync().Result;
                    accounts = JsonConvert.DeserializeObject<List<NetSuiteMetadataCacheItem>>(body);
                }
            }
            catch (Exception ex) { this._logger.Error(string.Format("GetChartOfAccounts : {0}", ex)); }

            return accounts;
        }

        public bool HasMetadata()
        {
            return this.MetaData != null;
        }

        /// <summary>
        /// roleId is accepted but not stored.
        /// </summary>
        public void SetCredentials(string tokenId, string tokenSecret, string accountId, string roleId)
        {
            this.Token = tokenId;
            this.TokenSecret = tokenSecret;
            this.AccountId = accountId;
        }

        public bool NeedCredentialsForRole { get; }

        public INetSuiteDataMapper NetSuiteMapperFactory()
        {
            // Each call builds a new mapper, separate from _mapper.
            return new NetSuiteDataMapper(this.MetaData);
        }

        public void ClearMetadata()
        {
            this.MetaData = null;
        }

        public bool IsMetadataItemExist(NetSuiteDimensionType itemType, string label)
        {
            // _mapper exists only after MetaData has been assigned, so this throws before metadata
            // has been loaded.
            return !string.IsNullOrWhiteSpace(
                NetSuiteHelper.TryFindByLabel(_mapper.GetCacheItems(itemType, string.Empty).Cast<NetSuiteMetadataCacheItem>(), label)
                ?.Label);
        }

        public void DisposeWebServiceClient()
        {
        }

        /// <summary>
        /// Always reports Opened, because no long-lived client is kept between calls.
        /// </summary>
        public System.ServiceModel.CommunicationState? State => System.ServiceModel.CommunicationState.Opened;

        public void Close()
        {
            this.RevokeToken();
        }

        public void CloseApplication()
        {
        }

        public IWebServiceAdaptor ShallowCopy()
        {
            // The clone shares the metadata cache, mapper, logger and data service with the
            // source.
            return (NetSuiteWebServiceAdaptor)MemberwiseClone();
        }

        public IWebServiceAdaptor DeepCopy()
        {
            // Returns the same shallow clone, so the copies still share one metadata cache.
            return ShallowCopy();
        }

        #region Helper Functions
        private NetSuiteSearch CreateSearch(global::Data.IGenericDataObject dataObj)
        {
            // Period, UnitId and Configuration are read from the cell; CreateSearch also needs
            // MetaData to be loaded.
            global::Data.TaggingContext taggingContext = dataObj.TaggingContext;
            global::Data.XbrlPeriod xbrlPeriod = taggingContext.Period;

            var search = new NetSuiteSearch
            {
                StartDate = FormatDate(xbrlPeriod.EndDate.HasValue ? xbrlPeriod.StartDate : xbrlPeriod.StartDate.AddYears(-1).AddDays(1)),
                EndDate = FormatDate(xbrlPeriod.EndDate.HasValue ? xbrlPeriod.EndDate.Value : xbrlPeriod.StartDate),
                Classification = GetChildDimensions(FindId(MetaData.Classifications, NetSuiteConstants.Instance.ClassificationPath, dataObj).ToString(CultureInfo.InvariantCulture), MetaData.Classifications),
                Department = GetChildDimensions(FindId(MetaData.Departments, NetSuiteConstants.Instance.DepartmentPath, dataObj).ToString(CultureInfo.InvariantCulture), MetaData.Departments),
                Location = GetChildDimensions(FindId(MetaData.Locations, NetSuiteConstants.Instance.LocationPath, dataObj).ToString(CultureInfo.InvariantCulture), MetaData.Locations),
                Currency = taggingContext.UnitId.Substring(taggingContext.UnitId.LastIndexOf('_') + 1),
                Subsidiary = GetChildSubsidaries(FindId(MetaData.Entities, NetSuiteConstants.Instance.EntityPath, dataObj).ToString(CultureInfo.InvariantCulture)),
                Account = GetChildAccounts(int.Parse(FindId(MetaData.Accounts, NetSuiteConstants.Instance.AccountPath, dataObj).ToString(CultureInfo.InvariantCulture))).Select(x => x.Id.ToString()).Distinct().ToList(),
                CustomSegments = new Dictionary<string, string>()
            };

            foreach (var segment in MetaData.CustomSegments)
            {
                // Each segment is configured under its label plus "Path". Dictionary.Add throws if
                // two segments share a ScriptId.
                search.CustomSegments.Add(segment.ScriptId, FindId(segment.Values, segment.Label + "Path", dataObj).ToString(CultureInfo.InvariantCulture));
            }

            return search;
        }

        /// <summary>
        /// The invariant culture keeps '/' as the separator whatever the current culture is.
        /// </summary>
        private static string FormatDate(DateTime dateTime)
        {
            // "04/29/2016";
            return dateTime.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo);
        }

        // takes the first result for the account that no earlier cell has used, keeping response order
        private static int TakeIndex(List<AccountValue> accountValues, bool[] taken, string accountId)
        {
            // This is a linear scan for each lookup, so a batch costs cells × accounts × entries
            // comparisons.
            for (int k = 0; k < accountValues.Count; k++)
            {
                if (!taken[k] && accountValues[k].Id == accountId)
                {
                    taken[k] = true;
                    return k;
                }
            }

            // The message matches the one LINQ's First gives when nothing matches.
            throw new InvalidOperationException("Sequence contains no matching element");
        }


        // extracts the item by name
        private static int FindId(IEnumerable<NetSuiteMetadataCacheItem> items, string configurationName, global::Data.IGenericDataObject dataObj)
        {
            // Only the last label in the configured path is matched, so an item is found by its
            // own name and not by its full path.
            var label = NetSuiteHelper.GetLabelsFromPath(dataObj.Configuration[configurationName]).LastOrDefault();
            // -1 marks a label that was not found; callers pass it on as a real id.
            return NetSuiteHelper.TryFindByLabel(items, label)?.Id ?? -1;
        }

        // this only will work for classification, location, and department
        public List<string> GetChildDimensions(string parentDimension, List<NetSuiteMetadataCacheItem> dimensionTypes)
        {
            // This is the same breadth-first widening as GetChildSubsidaries, but it runs over the
            // list passed in instead of MetaData.Entities.
            var dims = new List<string> { parentDimension };
            var parentId = int.Parse(parentDimension);
            // Find all dimensions whose parent ID matches the requested ID
            var parentChildDimensions = dimensionTypes.Where(x => x.ParentIds.Contains(parentId)).ToList();
            var dimQueue = new Queue<NetSuiteMetadataCacheItem>(parentChildDimensions.ToList());

            // walk-down the tree until all children are captured
            while (dimQueue.Count > 0)
            {
                var dimension = dimQueue.Dequeue();

                // Find all child dimensions of the dimension we just popped off the queue.
                List<NetSuiteMetadataCacheItem> kids = dimensionTypes.Where(x => x.ParentIds.Contains(dimension.Id)).ToList();
                foreach (var kid in kids)
                {
                    dimQueue.Enqueue(kid);
                    dims.Add(kid.Id.ToString());
                }
            }

            return dims;
        }

        public void RevokeToken()
        {
            // Nothing is sent when no token has been set.
            if (string.IsNullOrEmpty(this.Token))
            {
                return;
            }

            try
            {
                // The consumer key and token are placed into the URL, and the GET request is
                // signed over that full URL, query included.
                string revokeTokenURL = NetSuiteAppSettings.Current.GetRestServiceUrl(string.Format(Resources.NetSuiteRevokeTokenURL, this.AccountId.ToLower(), NetSuiteAppSettings.Current.ConsumerKey, this.Token));
                HttpClient httpClient = new HttpClient();
                string oAuthHeaderString = this.GetTBAHeaderString("GET", revokeTokenURL);

                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Resources.NetSuiteRestServiceHeaderScheme, oAuthHeaderString);
                var response = httpClient.GetAsync(revokeTokenURL).Result;
                // Any failure, including a non-success status, is logged and not rethrown, so
                // Close always returns normally.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex) { this._logger.Error(string.Format("RevokeToken : {0}", ex)); }
        }

        private string GetTBAHeaderString(string httpMethod, string restServiceURL)
        {
            OAuthBase OAuth_Base = new OAuthBase();
            Uri requestUri = new Uri(restServiceURL);

            // A fresh timestamp and nonce are made for every header, so a header cannot be reused
            // for a later request.
            string timestamp = OAuth_Base.GenerateTimeStamp();
            string nonce = OAuth_Base.GenerateNonce();
            string normUrl;
            string normParams;

            // The signature covers the URI, method, timestamp, nonce, consumer key and secret, and
            // token and secret. The normalized URL and parameters it returns are not used.
            string signature = OAuth_Base.GenerateSignature(requestUri,
              NetSuiteAppSettings.Current.ConsumerKey,
              NetSuiteAppSettings.Current.ConsumerSecret,
              this.Token,
              this.TokenSecret,
              httpMethod,
              timestamp,
              nonce,
              out normUrl,
              out normParams);

            // A Base64 signature can contain '+', which would otherwise be read as a space, so it
            // is percent-encoded; '/' and '=' are left as they are.
            if (signature.Contains("+"))
                signature = signature.Replace("+", "%2B");

            string oAuthString = "";

            oAuthString = oAuthString + "oauth_signature=\"" + signature + "\",";
            oAuthString = oAuthString + "oauth_version=\"1.0\",";
            oAuthString = oAuthString + "oauth_nonce=\"" + nonce + "\",";
            oAuthString = oAuthString + "oauth_signature_method=\"HMAC-SHA1\",";
            oAuthString = oAuthString + "oauth_consumer_key=\"" + NetSuiteAppSettings.Current.ConsumerKey + "\",";
            oAuthString = oAuthString + "oauth_token=\"" + this.Token + "\",";
            oAuthString = oAuthString + "oauth_timestamp=\"" + timestamp + "\",";
            // The realm uses AccountId exactly as given, while the request URLs use it
            // lower-cased.
            oAuthString = oAuthString + "realm=\"" + this.AccountId + "\"";

            return oAuthString;
        }

        #endregion
    }
}
