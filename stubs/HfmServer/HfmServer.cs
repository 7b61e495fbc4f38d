// Stands in for the HFM 11.1.2.4 web service as the program's client calls it
// (src/HFM/Hfm11124WebService/HfmWebServiceClient.cs, through Data/Hfm11124's proxy):
// getClusterNames, getApplicationNames, openApplication, getApplicationMetadata, getCellData,
// isCustomDimensionMemberValid and closeApplication, SOAP 1.1 at the address of an App.config
// client endpoint of contract Hfm11124WebService.HfmWebService. What it answers is read from a
// data file (hfm-data.txt): users, clusters and applications with their sessions, dimension
// members and cells.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml.Linq;
using ServerStandIns;

namespace HfmServer
{
    public sealed class HfmServer
    {
        private const string Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://hfmwebservice.ra.galvetra/";

        /// <summary>The metadata's dimensions: element name, dimension name, short name.</summary>
        private static readonly string[][] Dimensions =
        {
            new[] { "account", "Account", "A" }, new[] { "entity", "Entity", "E" }, new[] { "icp", "ICP", "I" },
            new[] { "period", "Period", "P" }, new[] { "scenario", "Scenario", "S" }, new[] { "value", "Value", "V" },
            new[] { "view", "View", "W" }, new[] { "year", "Year", "Y" },
        };

        private readonly List<string[]> _lines;

        /// <summary>Reads the data file: one record a line, fields separated by '|', '#' starts a comment.</summary>
        public HfmServer(string dataFile)
        {
            _lines = Listener.ReadRecords(dataFile);
        }

        private IEnumerable<string[]> Records(string kind) => _lines.Where(l => l[0] == kind);

        /// <summary>Serves the data file on http://localhost:port/ until disposed.</summary>
        public static IDisposable Start(int port, string dataFile) => Listener.Start(port, new HfmServer(dataFile).Answer);

        /// <summary>Arguments: the port (default 9001) and the data file (default hfm-data.txt beside the exe).</summary>
        public static void Main(string[] args) => Listener.Run("HFM", args, 9001, "hfm-data.txt", Start);

        private StandInAnswer Answer(HttpListenerRequest request, string body)
        {
            var call = XDocument.Parse(body).Root.Element(XName.Get("Body", Envelope)).Elements().First();
            string Part(string name) => call.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            var session = call.Elements().FirstOrDefault(e => e.Name.LocalName == "session")?.Elements().FirstOrDefault(e => e.Name.LocalName == "sessionId")?.Value;
            var application = Records("application").FirstOrDefault(a => a[3] == session);

            switch (call.Name.LocalName)
            {
                case "getClusterNames":
                    return Reply("getClusterNames", string.Concat(Records("cluster").Select(c => Element("return", c[1]))));
                case "getApplicationNames":
                    return SignedIn(Part("userName"), Part("password"))
                        ? Reply("getApplicationNames", string.Concat(Records("application").Where(a => a[1] == Part("clusterName")).Select(a => Element("return", a[2]))))
                        : Fault("Invalid user name or password.");
                case "openApplication":
                    var opened = Records("application").FirstOrDefault(a => a[1] == Part("clusterName") && a[2] == Part("applicationName"));
                    return !SignedIn(Part("userName"), Part("password")) ? Fault("Invalid user name or password.")
                        : opened == null ? Fault($"Application '{Part("applicationName")}' was not found.")
                        : Reply("openApplication", $"<return xmlns=\"\"><serverName>{SecurityElement.Escape(opened[1])}</serverName><sessionId>{SecurityElement.Escape(opened[3])}</sessionId></return>");
                case "closeApplication":
                    // closeApplication does nothing here, so the fixed session ID from the data
                    // file still works for later calls. HFM instead ends the session it closes.
                    return Reply("closeApplication", string.Empty);
            }

            if (application == null)
            {
                return Fault("The session is not open.");
            }

            switch (call.Name.LocalName)
            {
                case "getApplicationMetadata":
                    return Reply("getApplicationMetadata", Metadata(application[2]));
                case "getCellData":
                    return Reply("getCellData", string.Concat(call.Elements().Where(e => e.Name.LocalName == "povs").Select(pov => CellData(application[2], pov))));
                case "isCustomDimensionMemberValid":
                    var valid = Members(application[2], Part("dimensionName")).Any(m => m[4] == Part("memberName"));
                    return Reply("isCustomDimensionMemberValid", Element("return", valid ? "true" : "false"));
                default:
                    return Fault("Unsupported operation " + call.Name.LocalName);
            }
        }

        private bool SignedIn(string userName, string password) => Records("user").Any(u => u[1] == userName && u[2] == password);

        /// <summary>member|application|dimension|parent|label|description</summary>
        private List<string[]> Members(string application, string dimension) =>
            Records("member").Where(m => m[1] == application && string.Equals(m[2], dimension, StringComparison.OrdinalIgnoreCase)).ToList();

        private string Metadata(string application)
        {
            var xml = new StringBuilder("<return xmlns=\"\">");
            foreach (var dimension in Dimensions)
            {
                var members = Members(application, dimension[1]);
                var account = dimension[0] == "account";
                xml.Append($"<{dimension[0]}><name>{dimension[1]}</name><shortName>{dimension[2]}</shortName>")
                    .Append(MemberTree(members, string.Empty, account ? "accountMembers" : "members", account ? "accountChildren" : "children"))
                    .Append($"</{dimension[0]}>");
            }

            foreach (var custom in Records("member").Where(m => m[1] == application && m[2].StartsWith("custom:")).Select(m => m[2]).Distinct())
            {
                xml.Append($"<customDimensions><name>{SecurityElement.Escape(custom.Substring(7))}</name><shortName>{SecurityElement.Escape(custom.Substring(7))}</shortName>")
                    .Append(MemberTree(Members(application, custom), string.Empty, "members", "children"))
                    .Append("</customDimensions>");
            }

            return xml.Append("</return>").ToString();
        }

        private static string MemberTree(List<string[]> members, string parent, string element, string childElement) =>
            string.Concat(members.Where(m => m[3] == parent).Select(m =>
                $"<{element}><id>{members.IndexOf(m)}</id><label>{SecurityElement.Escape(m[4])}</label><description>{SecurityElement.Escape(m[5])}</description>"
                + MemberTree(members, m[4], childElement, childElement) + $"</{element}>"));

        /// <summary>A point of view's value: the cell (cell|application|dimension=member;...|value) naming the same members.</summary>
        private string CellData(string application, XElement pov)
        {
            var asked = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in pov.Elements().Where(e => e.Name.LocalName != "customDimensionMemberValues" && e.Value.Length > 0))
            {
                asked.Add(field.Name.LocalName + "=" + field.Value);
            }

            foreach (var custom in pov.Elements().Where(e => e.Name.LocalName == "customDimensionMemberValues"))
            {
                asked.Add(custom.Elements().First(e => e.Name.LocalName == "dimesionName").Value + "="
                    + custom.Elements().First(e => e.Name.LocalName == "memberName").Value);
            }

            var cell = Records("cell").FirstOrDefault(c => c[1] == application
                && new HashSet<string>(c[2].Split(';').Select(p => p.Trim()), StringComparer.OrdinalIgnoreCase).SetEquals(asked));
            return "<return xmlns=\"\">" + Element("value", cell?[3] ?? string.Empty) + "</return>";
        }

        private static string Element(string name, string value) =>
            name == "return" ? $"<return xmlns=\"\">{SecurityElement.Escape(value)}</return>" : $"<{name}>{SecurityElement.Escape(value)}</{name}>";

        private static StandInAnswer Reply(string operation, string content) =>
            new StandInAnswer(200, "text/xml; charset=utf-8",
                $"<s:Envelope xmlns:s=\"{Envelope}\"><s:Body><ns:{operation}Response xmlns:ns=\"{ServiceNamespace}\">{content}</ns:{operation}Response></s:Body></s:Envelope>");

        private static StandInAnswer Fault(string message) => Listener.SoapFault(message);
    }
}
