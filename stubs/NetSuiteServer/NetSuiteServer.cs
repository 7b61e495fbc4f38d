// Stands in for NetSuite's REST services as the program's NetSuite client calls them
// (src/NetSuite/DataConnections/NetSuiteDataConnection.cs, WebServiceAdaptor/
// NetSuiteWebServiceAdaptor.cs), each path under the web service URL: GET /roles (user name and
// password in the Authorization header's nlauth_email and nlauth_signature), GET /access_token
// (also nlauth_account and nlauth_role), GET /metaData, GET /accounts, POST /getBalance (the
// searches' accounts and period) and GET /revoke. What it answers is read from a data file
// (netsuite-data.json): its users with their logins and tokens, the metadata, the chart of
// accounts and dated balances.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServerStandIns;

namespace NetSuiteServer
{
    public sealed class NetSuiteServer
    {
        private readonly JObject _data;

        public NetSuiteServer(string dataFile)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile));
        }

        /// <summary>Serves the data file on http://localhost:port/ until disposed.</summary>
        public static IDisposable Start(int port, string dataFile) => Listener.Start(port, new NetSuiteServer(dataFile).Answer);

        /// <summary>Arguments: the port (default 9002) and the data file (default netsuite-data.json beside the exe).</summary>
        public static void Main(string[] args) => Listener.Run("NetSuite", args, 9002, "netsuite-data.json", Start);

        private StandInAnswer Answer(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (path.EndsWith("/roles") || path.EndsWith("/access_token"))
            {
                var user = _data["users"].FirstOrDefault(u => (string)u["email"] == Parameter(authorization, "nlauth_email")
                    && (string)u["password"] == Parameter(authorization, "nlauth_signature"));
                if (user == null)
                {
                    return Json(401, new JObject { ["error"] = new JObject { ["code"] = "INVALID_LOGIN_CREDENTIALS", ["message"] = "You provided an invalid login email address or password." } });
                }

                return path.EndsWith("/roles")
                    ? Json(200, user["logins"])
                    : Json(200, user["logins"].Any(l => (string)l["account"]["internalId"] == Parameter(authorization, "nlauth_account")
                        && (string)l["role"]["internalId"] == Parameter(authorization, "nlauth_role")) ? user["token"] : null);
            }

            var token = Parameter(authorization, "oauth_token");
            if (!_data["users"].Any(u => (string)u["token"]["tokenId"] == token))
            {
                return Json(401, new JObject { ["error"] = new JObject { ["code"] = "INVALID_LOGIN_ATTEMPT", ["message"] = "Invalid login attempt." } });
            }

            if (path.EndsWith("/metaData"))
                return Json(200, _data["metaData"]);
            if (path.EndsWith("/accounts"))
                return Json(200, _data["accounts"]);
            if (path.EndsWith("/revoke"))
                return Json(200, new JObject());
            if (path.EndsWith("/getBalance"))
                return Json(200, Balances(JToken.Parse(body)));
            return Json(404, new JObject { ["error"] = new JObject { ["code"] = "NOT_FOUND", ["message"] = path } });
        }

        /// <summary>For each search (one or a list), each account's balance summed over the dated balances in its period.</summary>
        private JArray Balances(JToken searches)
        {
            var result = new JArray();
            foreach (var search in searches is JArray list ? list.Children() : new[] { searches }.AsEnumerable())
            {
                var start = Date((string)search["startDate"]);
                var end = Date((string)search["endDate"]);
                foreach (var account in search["account"].Select(a => (string)a).Distinct())
                {
                    var balance = _data["balances"]
                        .Where(b => (string)b["account"] == account && Date((string)b["date"]) >= start && Date((string)b["date"]) <= end)
                        .Sum(b => (double)b["balance"]);
                    result.Add(new JObject { ["id"] = account, ["balance"] = balance });
                }
            }

            return result;
        }

        private static DateTime Date(string text) => DateTime.ParseExact(text, "MM/dd/yyyy", CultureInfo.InvariantCulture);

        private static string Parameter(string header, string name)
        {
            var match = Regex.Match(header, name + "=\"?([^,\"]*)\"?");
            return match.Success ? Uri.UnescapeDataString(match.Groups[1].Value.Trim()) : null;
        }

        private static StandInAnswer Json(int status, JToken content) =>
            new StandInAnswer(status, "application/json", (content ?? new JObject()).ToString(Formatting.None));
    }
}
