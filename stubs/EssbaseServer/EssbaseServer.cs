// Stands in for an Essbase server's web services as the program's web connection calls them
// (src/Essbase/Data/Web/WebConnectionProxy.cs): the query service's execute and queryMember,
// the datasource service's list and the admin service's ping and perform ("display application",
// "display database"), all SOAP 1.1 under <connection URL>/QueryService, /DatasourceService and
// /AdminService (App.config's essbaseAppSettings). What it answers is read from a data file
// (essbase-data.txt): users, the server name, cubes, members and cells.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ServerStandIns;

namespace EssbaseServer
{
    public sealed class EssbaseServer
    {
        private const string Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://essbase.webservices.oracle";
        private static readonly XNamespace Context = "http://context.webservices.epm.oracle/";

        private readonly List<string[]> _lines;

        /// <summary>Reads the data file: one record a line, fields separated by '|', '#' starts a comment.</summary>
        public EssbaseServer(string dataFile)
        {
            _lines = Listener.ReadRecords(dataFile);
        }

        private string ServerName => Records("server").Select(r => r[1]).FirstOrDefault() ?? "localhost";

        private IEnumerable<string[]> Records(string kind) => _lines.Where(l => l[0] == kind);

        /// <summary>Serves the data file on http://localhost:port/ until disposed.</summary>
        public static IDisposable Start(int port, string dataFile) => Listener.Start(port, new EssbaseServer(dataFile).Answer);

        /// <summary>Arguments: the port (default 9000) and the data file (default essbase-data.txt beside the exe).</summary>
        public static void Main(string[] args) => Listener.Run("Essbase", args, 9000, "essbase-data.txt", Start);

        private StandInAnswer Answer(HttpListenerRequest request, string body)
        {
            var envelope = XDocument.Parse(body).Root;
            var header = envelope.Element(XName.Get("Header", Envelope))?.Element(Context + "Parameters");
            var call = envelope.Element(XName.Get("Body", Envelope)).Elements().First();
            var userName = header?.Element(Context + "UserName")?.Value;
            var password = header?.Element(Context + "Password")?.Value;
            if (!Records("user").Any(u => u[1] == userName && u[2] == password))
            {
                return Fault("Error (1051293): Login fails due to invalid login credentials");
            }

            switch (call.Name.LocalName)
            {
                case "execute":
                    return Reply("execute", Execute(call.Element("arg0")));
                case "queryMember":
                    return Reply("queryMember", QueryMember(call.Element("arg0"), call.Element("arg1")));
                case "list":
                    return Reply("list", List(call.Element("arg0").Value, call.Element("arg1")));
                case "ping":
                    return Reply("ping", "<return>0</return>");
                case "perform":
                    return Perform(call.Element("arg0").Value.Trim().ToLowerInvariant());
                default:
                    return Fault("java.lang.UnsupportedOperationException: " + call.Name.LocalName);
            }
        }

        private static string Urid(XElement uri, string type) =>
            uri?.Elements("urid").FirstOrDefault(u => (string)u.Attribute("type") == type)?.Attribute("name")?.Value;

        /// <summary>The cells an MDX query names, in the order of its axes (the first axis varies fastest).</summary>
        private string Execute(XElement query)
        {
            var application = Urid(query.Element("URI"), "application");
            var cube = Urid(query.Element("URI"), "cube");
            var text = query.Element("Text").Value;

            // Axes and the slicer are read by pattern only, so a function in braces is not
            // expanded here, unlike Essbase, which evaluates the MDX. For example,
            // "{[Year].Children} ON COLUMNS" gives the two members Year and Children.
            var axes = Regex.Matches(text, @"\{(.*?)\}\s*ON\s", RegexOptions.Singleline | RegexOptions.IgnoreCase)
                .Cast<Match>()
                .Select(m => Tuples(m.Groups[1].Value))
                .ToList();
            var slicer = Regex.Match(text, @"WHERE\s*\((.*)\)\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var sliced = slicer.Success ? Members(slicer.Groups[1].Value) : new List<string>();

            IEnumerable<List<string>> cells = new[] { new List<string>() };
            foreach (var axis in axes.AsEnumerable().Reverse())
            {
                cells = cells.SelectMany(outer => axis.Select(tuple => outer.Concat(tuple).ToList())).ToList();
            }

            var xml = new StringBuilder("<return><MDDataSet><CellData>");
            foreach (var cell in cells)
            {
                var members = new HashSet<string>(cell.Concat(sliced), StringComparer.OrdinalIgnoreCase);
                var value = Records("cell")
                    .Where(r => r[1] == application && r[2] == cube)
                    .FirstOrDefault(r => members.SetEquals(r[3].Split(',').Select(m => m.Trim())))?[4];
                xml.Append(value == null
                    ? "<Cell />"
                    : double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                        ? $"<Cell><Value xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xsi:type=\"xsd:double\">{value}</Value></Cell>"
                        : $"<Cell><Value xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xsi:type=\"xsd:string\">{SecurityElement.Escape(value)}</Value></Cell>");
            }

            return xml.Append("</CellData></MDDataSet></return>").ToString();
        }

        /// <summary>An axis' tuples: "(a, b), (c, d)" or single members "a, b".</summary>
        private static List<List<string>> Tuples(string axis)
        {
            var tuples = Regex.Matches(axis, @"\(([^()]*)\)").Cast<Match>().Select(m => Members(m.Groups[1].Value)).ToList();
            return tuples.Count > 0 ? tuples : Members(axis).Select(m => new List<string> { m }).ToList();
        }

        /// <summary>Member names of a list of member expressions: the last [name] of each, or the bare text.</summary>
        private static List<string> Members(string list) =>
            Regex.Matches(list, @"((?:\[[^\]]*\]\.?)+|[^,\s\[\]]+)").Cast<Match>()
                .Select(m => Regex.Matches(m.Value, @"\[([^\]]*)\]").Cast<Match>().Select(b => b.Groups[1].Value).LastOrDefault() ?? m.Value)
                .ToList();

        /// <summary>member|application|cube|dimension|parent|name|alias</summary>
        private string QueryMember(XElement uri, XElement options)
        {
            var application = Urid(uri, "application");
            var cube = Urid(uri, "cube");
            var members = Records("member").Where(r => r[1] == application && r[2] == cube).ToList();
            var memberName = options.Element("memberName")?.Value;
            var type = options.Element("queryType")?.Value;

            List<string[]> found;
            if (string.IsNullOrEmpty(memberName))
            {
                found = members.Where(r => r[4].Length == 0).ToList();
            }
            else if (type == "QUERY_TYPE_DESCENDANTS")
            {
                found = Descendants(members, memberName).ToList();
                var start = (int?)options.Element("startMemberIndex") ?? 0;
                var count = (int?)options.Element("memberCount") ?? found.Count;
                found = found.Skip(start).Take(count).ToList();
            }
            else
            {
                // Every query type other than descendants is answered here with the member's
                // children. Essbase instead answers each query type by its own relation.
                found = members.Where(r => r[4] == memberName).ToList();
            }

            var xml = new StringBuilder();
            foreach (var member in found)
            {
                // Here memberNumber is the descendant count for a dimension root and a fixed 1 for
                // every other member. Essbase instead gives each member its own number from its
                // outline position.
                xml.Append("<return>")
                    .Append(member[6].Length > 0 ? $"<alias>{SecurityElement.Escape(member[6])}</alias>" : string.Empty)
                    .Append($"<childCount>{members.Count(r => r[4] == member[5])}</childCount>")
                    .Append($"<dimensionName>{SecurityElement.Escape(member[3])}</dimensionName>")
                    .Append($"<displayName>{SecurityElement.Escape(member[5])}</displayName>")
                    .Append($"<generation>{Generation(members, member)}</generation>")
                    .Append($"<memberNumber>{(member[4].Length == 0 ? Descendants(members, member[5]).Count() : 1)}</memberNumber>")
                    .Append($"<name>{SecurityElement.Escape(member[5])}</name>")
                    .Append($"<uniqueName>{SecurityElement.Escape(member[5])}</uniqueName>")
                    .Append("</return>");
            }

            return xml.ToString();
        }

        private static IEnumerable<string[]> Descendants(List<string[]> members, string name) =>
            members.Where(r => r[4] == name).SelectMany(child => new[] { child }.Concat(Descendants(members, child[5])));

        private static int Generation(List<string[]> members, string[] member)
        {
            var generation = 1;
            for (var parent = member[4]; parent.Length > 0; parent = members.FirstOrDefault(r => r[5] == parent)?[4] ?? string.Empty)
            {
                generation++;
            }

            return generation;
        }

        /// <summary>The server's applications, or an application's cubes (cube|application|cube).</summary>
        private string List(string type, XElement uri)
        {
            var application = Urid(uri, "application");
            var xml = new StringBuilder();
            var applications = Records("cube").Select(r => r[1]).Distinct();
            var names = type == "application"
                ? applications.Select(a => new[] { a })
                : Records("cube").Where(r => r[1] == application).Select(r => new[] { r[1], r[2] });
            foreach (var name in names)
            {
                var kind = name.Length == 1 ? "EssbaseApplication" : "EssbaseCube";
                xml.Append($"<return xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:t=\"http://essbase.webservices.oracle/types\" xsi:type=\"t:{kind}\"><uri>")
                    .Append($"<urid type=\"server\" name=\"{SecurityElement.Escape(ServerName)}\" />")
                    .Append($"<urid type=\"application\" name=\"{SecurityElement.Escape(name[0])}\" />")
                    .Append(name.Length == 2 ? $"<urid type=\"cube\" name=\"{SecurityElement.Escape(name[1])}\" />" : string.Empty)
                    .Append($"<type>{type}</type></uri></return>");
            }

            return xml.ToString();
        }

        /// <summary>MaxL's "display application" and "display database" as tables, a header row first.</summary>
        private StandInAnswer Perform(string command)
        {
            var cubes = Records("cube").ToList();
            var applications = cubes.Select(r => r[1]).Distinct().ToList();
            List<string[]> rows;
            if (command == "display application")
            {
                rows = new[] { new[] { "server", "application", "number_of_databases" } }
                    .Concat(applications.Select(a => new[] { ServerName, a, cubes.Count(c => c[1] == a).ToString(CultureInfo.InvariantCulture) }))
                    .ToList();
            }
            else if (command == "display database")
            {
                rows = new[] { new[] { "application", "database" } }
                    .Concat(applications.SelectMany(a => cubes.Where(c => c[1] == a)).Select(c => new[] { c[1], c[2] }))
                    .ToList();
            }
            else
            {
                // Only the two display commands are understood here, and any other MaxL statement
                // gets a fault. Essbase runs any MaxL statement it accepts.
                return Fault("java.lang.UnsupportedOperationException: " + command);
            }

            return Reply("perform", string.Concat(rows.Select(row =>
                "<return>" + string.Concat(row.Select(item => $"<item>{SecurityElement.Escape(item)}</item>")) + "</return>")));
        }

        private static StandInAnswer Reply(string operation, string content) =>
            new StandInAnswer(200, "text/xml; charset=utf-8",
                $"<s:Envelope xmlns:s=\"{Envelope}\"><s:Body><{operation}Response xmlns=\"{ServiceNamespace}\">"
                + content.Replace("<return>", "<return xmlns=\"\">").Replace("<return xmlns:xsi", "<return xmlns=\"\" xmlns:xsi")
                + $"</{operation}Response></s:Body></s:Envelope>");

        private static StandInAnswer Fault(string message) => Listener.SoapFault(message);
    }
}
