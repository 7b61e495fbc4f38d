// Stands in for OneStream's REST API as the program's OneStream client calls it
// (src/OneStream/Services/RestApiService.cs, OneStreamApiService.cs): POSTs to
// Authentication/LogonAndReturnCookie, DataProvider/GetAdoDataSetForSqlCommand ("Select * from
// Cube") and DataProvider/GetAdoDataSetForAdapter (the scenario types, dimension and data cell
// adapters) under a binding's API URL, each with a bearer token in its Authorization header.
// What it answers is read from a data file (onestream-data.json): the tokens it accepts, its
// applications, cubes, scenario types, dimension members and cells.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServerStandIns;

namespace OneStreamServer
{
    public sealed class OneStreamServer
    {
        private readonly JObject _data;

        public OneStreamServer(string dataFile)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile));
        }

        /// <summary>Serves the data file on http://localhost:port/ until disposed.</summary>
        public static IDisposable Start(int port, string dataFile) => Listener.Start(port, new OneStreamServer(dataFile).Answer);

        /// <summary>Arguments: the port (default 9003) and the data file (default onestream-data.json beside the exe).</summary>
        public static void Main(string[] args) => Listener.Run("OneStream", args, 9003, "onestream-data.json", Start);

        private StandInAnswer Answer(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var token = Regex.Match(request.Headers["Authorization"] ?? string.Empty, @"^\S+\s+(.*)$").Groups[1].Value;
            if (!_data["tokens"].Any(t => (string)t == token))
            {
                return Text(401, "Authentication failed. The token is not valid.");
            }

            var json = JObject.Parse(body);
            var application = (string)json["ApplicationName"];
            if (!_data["applications"].Any(a => (string)a == application))
            {
                return Text(500, $"Application '{application}' was not found.");
            }

            if (path.EndsWith("/Authentication/LogonAndReturnCookie"))
                return Text(200, "Authentication succeeded. Application " + application + " is open.");
            if (path.EndsWith("/DataProvider/GetAdoDataSetForSqlCommand"))
                return Json(new JObject { [(string)json["ResultDataTableName"]] = _data["cubes"] });
            if (path.EndsWith("/DataProvider/GetAdoDataSetForAdapter"))
                return Adapter((string)json["DataAdapterName"], Variables((string)json["CustomSubstVarsWithEqualsAndCommas"]));
            return Text(404, "No such request: " + path);
        }

        private StandInAnswer Adapter(string adapter, JObject variables)
        {
            switch (adapter)
            {
                case "da_ScenarioTypesRetrieval_AS":
                    return Json(new JObject { ["Table"] = new JArray(_data["scenarioTypes"].Select(s => new JObject { ["ScenarioType"] = s })) });
                case "da_DimensionRetrieval_AS":
                    return Json(new JObject { ["DimensionTable"] = _data["dimensions"][(string)variables["REST_DimType"]] ?? new JArray() });
                case "da_DataCellRetrieval_AS":
                    return Json(new JObject { ["CellTable"] = Cells((string)variables["REST_CubeName"], (string)variables["REST_MemberScript"]) });
                default:
                    return Text(200, "null");
            }
        }

        /// <summary>The amount of each member script asked ("E#[Houston]:A#[Sales],..."), "NoData" where the data file has none.</summary>
        private JArray Cells(string cube, string memberScripts)
        {
            var result = new JArray();
            foreach (Match script in Regex.Matches(memberScripts ?? string.Empty, @"(?:[^,\[\]]+#\[[^\]]*\]:?)+"))
            {
                var members = Members(script.Value);
                var cell = _data["cells"].FirstOrDefault(c => (string)c["cube"] == cube && Members((string)c["memberScript"]).SetEquals(members));
                result.Add(new JObject { ["Amount"] = cell?["amount"] ?? "NoData" });
            }

            return result;
        }

        private static System.Collections.Generic.HashSet<string> Members(string script) =>
            new System.Collections.Generic.HashSet<string>(
                script.Split(':').Where(m => m.Trim().Length > 0).Select(m => m.Replace("[", string.Empty).Replace("]", string.Empty).Trim()),
                StringComparer.OrdinalIgnoreCase);

        /// <summary>"REST_A=[x], REST_B=[[y]]" as names and values, one layer of brackets taken off.</summary>
        private static JObject Variables(string text)
        {
            var variables = new JObject();
            foreach (Match pair in Regex.Matches(text ?? string.Empty, @"(REST_\w+)=(\[(?:[^\[\]]|\[(?:[^\[\]]|\[[^\[\]]*\])*\])*\]|[^,]*)"))
            {
                var value = pair.Groups[2].Value.Trim();
                variables[pair.Groups[1].Value] = value.StartsWith("[") && value.EndsWith("]") ? value.Substring(1, value.Length - 2) : value;
            }

            return variables;
        }

        private static StandInAnswer Json(JToken content) => new StandInAnswer(200, "application/json", content.ToString(Formatting.None));

        private static StandInAnswer Text(int status, string message) => new StandInAnswer(status, "application/json", JsonConvert.SerializeObject(message));
    }
}
