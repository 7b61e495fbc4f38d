/*
 * A throwaway XBRL taxonomy is written as real files into a folder unique to each test instance,
 * loaded by TaxonomyReader.LoadTaxonomy, and then, where a test needs them, run through
 * ProcessTaxonomyElements before ProcessLabelLinkbase. The string helpers share one set of
 * namespace declarations, and every locator points into t.xsd, so WriteTaxonomy's files only work
 * together. Tests that expect a failure either point the label linkbase reference at a file that
 * was never written, inject a bad import, or name a root schema that does not exist. xUnit builds
 * a new instance per test and disposes it, so no files are shared between tests.
 */
using System;
using System.IO;
using System.Linq;
using TaxonomyData;
using TaxonomyParser;
using Xunit;

namespace GalveRia.Tests.TaxonomyParser
{
    /// <summary>
    /// Reads a small taxonomy, written to a temp folder, as the parser does: the reader collects
    /// the schema and its linkbases, then the schema's elements and types and the labels are
    /// processed into the model. (The presentation and definition trees are made of TaxonomyNode,
    /// which carries a WPF colour and so does not load under Mono.)
    /// </summary>
    public sealed class TaxonomyReaderTests : IDisposable
    {
        /// <summary>
        /// Namespace declarations put on the schema and on every linkbase root so that the link:
        /// and xlink: prefixes resolve in each file.
        /// </summary>
        private const string Head = "xmlns:link=\"http://www.xbrl.org/2003/linkbase\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"";
        /// <summary>
        /// LabelsResource keys are the locator href, then the role, then the language, so the
        /// standard role is joined into expected keys, e.g. schemaPath + "#t_Balance" +
        /// StandardLabel + "en".
        /// </summary>
        private const string StandardLabel = "http://www.xbrl.org/2003/role/label";
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, which keeps the folder name a plain
        /// path segment.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The folder must exist before any Write, because File.WriteAllText does not create
        /// directories.
        /// </summary>
        public TaxonomyReaderTests()
        {
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// A recursive delete removes every file a test wrote along with the folder.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Points at the schema element whose id is t_{id} and labels the locator with the bare id,
        /// which the arcs then use; e.g. Loc("Cash") gives href t.xsd#t_Cash and label Cash.
        /// </summary>
        private static string Loc(string id) => $"<link:loc xlink:type=\"locator\" xlink:href=\"t.xsd#t_{id}\" xlink:label=\"{id}\"/>";

        /// <summary>
        /// The role ends in {kind}LinkbaseRef, e.g. kind "presentation" gives
        /// .../presentationLinkbaseRef; the read-back test finds each file in the dictionary
        /// matching its role.
        /// </summary>
        private static string LinkbaseRef(string href, string kind) =>
            $"<link:linkbaseRef xlink:type=\"simple\" xlink:href=\"{href}\" xlink:role=\"http://www.xbrl.org/2003/role/{kind}LinkbaseRef\"/>";

        /// <summary>
        /// WriteAllText overwrites, so a test may rewrite a file before loading.
        /// </summary>
        private void Write(string name, string text) => File.WriteAllText(Path.Combine(_folder, name), text);

        /// <summary>
        /// Assets and Cash (Cash without a label) under an abstract Balance, in a presentation
        /// and a definition linkbase, and an enumerated type.
        /// </summary>
        private string WriteTaxonomy(string labelLinkbaseHref, string import = "")
        {
            // The optional import goes straight after the schema start tag, ahead of the
            // annotation; it is empty unless a test passes one.
            Write("t.xsd", $@"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns:xbrli=""http://www.xbrl.org/2003/instance"" {Head} xmlns:t=""http://example.com/t"" targetNamespace=""http://example.com/t"">{import}
  <xs:annotation><xs:appinfo>{LinkbaseRef(labelLinkbaseHref, "label")}{LinkbaseRef("pre.xml", "presentation")}{LinkbaseRef("def.xml", "definition")}</xs:appinfo></xs:annotation>
  <xs:element id=""t_Balance"" name=""Balance"" type=""xbrli:stringItemType"" substitutionGroup=""xbrli:item"" abstract=""true""/>
  <xs:element id=""t_Assets"" name=""Assets"" type=""xbrli:monetaryItemType"" substitutionGroup=""xbrli:item""/>
  <xs:element id=""t_Cash"" name=""Cash"" type=""xbrli:monetaryItemType"" substitutionGroup=""xbrli:item""/>
  <xs:simpleType name=""SideType""><xs:restriction base=""xs:string""><xs:enumeration value=""debit""/><xs:enumeration value=""credit""/></xs:restriction></xs:simpleType>
</xs:schema>");
            // The Balance label carries no role and no language, the Assets label is terse and
            // German, and Cash has neither a locator nor a label here.
            Write("lab.xml", $@"<link:linkbase {Head}><link:labelLink xlink:type=""extended"" xlink:role=""http://www.xbrl.org/2003/role/link"">
  {Loc("Balance")}{Loc("Assets")}
  <link:label xlink:type=""resource"" xlink:label=""l_Balance"">Balance sheet</link:label>
  <link:label xlink:type=""resource"" xlink:label=""l_Assets"" xlink:role=""http://www.xbrl.org/2003/role/terseLabel"" xml:lang=""de"">Aktiva</link:label>
  <link:labelArc xlink:type=""arc"" xlink:from=""Balance"" xlink:to=""l_Balance""/><link:labelArc xlink:type=""arc"" xlink:from=""Assets"" xlink:to=""l_Assets""/>
</link:labelLink></link:linkbase>");
            var parentChild = "xlink:arcrole=\"http://www.xbrl.org/2003/arcrole/parent-child\"";
            // Balance is the parent of both Assets and Cash.
            Write("pre.xml", $@"<link:linkbase {Head}><link:presentationLink xlink:type=""extended"" xlink:role=""http://www.xbrl.org/2003/role/link"">{Loc("Balance")}{Loc("Assets")}{Loc("Cash")}
  <link:presentationArc xlink:type=""arc"" {parentChild} xlink:from=""Balance"" xlink:to=""Assets""/><link:presentationArc xlink:type=""arc"" {parentChild} xlink:from=""Balance"" xlink:to=""Cash""/>
</link:presentationLink></link:linkbase>");
            Write("def.xml", $@"<link:linkbase {Head}><link:definitionLink xlink:type=""extended"" xlink:role=""http://www.xbrl.org/2003/role/link"">{Loc("Assets")}{Loc("Cash")}
  <link:definitionArc xlink:type=""arc"" xlink:arcrole=""http://www.xbrl.org/2003/arcrole/general-special"" xlink:from=""Assets"" xlink:to=""Cash""/>
</link:definitionLink></link:linkbase>");
            return Path.Combine(_folder, "t.xsd");
        }

        /// <summary>
        /// Both schemas declare an element named Code, and the importing schema's file name,
        /// ext-core.xsd, ends with core.xsd.
        /// </summary>
        [Fact]
        public void A_typed_domain_takes_its_member_from_its_own_schema_when_another_schema_name_ends_with_its_name()
        {
            const string Xs = "xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"";
            Write("core.xsd", $@"<xs:schema {Xs} xmlns:core=""http://example.com/core"" targetNamespace=""http://example.com/core"">
  <xs:element id=""core_Code"" name=""Code"" type=""xs:string""/>
  <xs:complexType name=""CodeDomain""><xs:sequence><xs:element ref=""core:Code""/></xs:sequence></xs:complexType>
</xs:schema>");
            // Its Code is xs:boolean, so a member taken from this schema would not come out as
            // System.String.
            Write("ext-core.xsd", $@"<xs:schema {Xs} xmlns:ext=""http://example.com/ext"" targetNamespace=""http://example.com/ext"">
  <xs:import namespace=""http://example.com/core"" schemaLocation=""core.xsd""/>
  <xs:element id=""ext_Code"" name=""Code"" type=""xs:boolean""/>
</xs:schema>");

            // Loading starts from ext-core.xsd, so core.xsd is reached only through the import.
            var taxonomy = new TaxonomyReader(Path.Combine(_folder, "ext-core.xsd"), _folder, TaxonomyType.FreeFormat).LoadTaxonomy();
            taxonomy.ProcessTaxonomyElements();

            // Types is keyed by prefix and name; the sequence holds its single ref to core:Code.
            var member = ((XbrlTypedDomainTypeDefinition)taxonomy.Types["core:CodeDomain"]).SequenceMembers.Single();
            Assert.Equal("System.String", member.Type);
        }

        [Fact]
        public void A_taxonomy_reads_back_its_linkbases_concepts_types_and_labels()
        {
            var schemaPath = WriteTaxonomy("lab.xml");

            // Elements must be processed before labels, in this order.
            var taxonomy = new TaxonomyReader(schemaPath, _folder, TaxonomyType.FreeFormat).LoadTaxonomy();
            taxonomy.ProcessTaxonomyElements();
            taxonomy.ProcessLabelLinkbase();

            // Each linkbase dictionary holds exactly one key, its file path, so Single fails if a
            // linkbase were read twice or filed under the wrong role.
            Assert.Equal(new[] { "pre.xml", "def.xml", "lab.xml" },
                new[] { taxonomy.PresentationLinkBase, taxonomy.DefinitionLinkBase, taxonomy.LabelLinkBase }.Select(l => Path.GetFileName(l.Keys.Single())));
            // Element keys start with the schema path and "#", and come back in the order they
            // appear in the schema.
            Assert.Equal(new[] { "Balance", "Assets", "Cash" },
                taxonomy.RawElementsByFile.Where(e => e.Key.StartsWith(schemaPath + "#")).Select(e => e.Value.Attribute("name").Value));
            // The alias is the prefix that the schema binds to its target namespace.
            Assert.Equal("t", taxonomy.ReferenceDocuments[schemaPath].TargetNamespace.Alias);
            var sideType = taxonomy.Types["t:SideType"];
            // An xs:string restriction with enumerations has a System.String base, is an
            // enumeration and gets the dropdown image.
            Assert.Equal(("System.String", true, "Dropdown.png"), (sideType.BaseType, sideType.IsEnumeration, sideType.ImagePath));
            // A label with no role and no language is the standard English one; a concept without
            // a label (Cash) has no entry.
            Assert.Equal("Balance sheet", taxonomy.LabelsResource[schemaPath + "#t_Balance" + StandardLabel + "en"]);
            Assert.Equal("Aktiva", taxonomy.LabelsResource[schemaPath + "#t_Assets" + "http://www.xbrl.org/2003/role/terseLabel" + "de"]);
            // Two entries, Balance and Assets, since Cash has no label.
            Assert.Equal(2, taxonomy.LabelsResource.Count);
        }

        [Fact]
        public void A_linkbase_that_cannot_be_read_stops_the_load()
        {
            var schemaPath = WriteTaxonomy("missing-lab.xml");

            // Any exception type is accepted; only the fact that loading stops is pinned.
            Assert.ThrowsAny<Exception>(() => new TaxonomyReader(schemaPath, _folder, TaxonomyType.FreeFormat).LoadTaxonomy());
        }

        [Fact]
        public void A_root_schema_that_cannot_be_read_stops_the_load_naming_the_file()
        {
            var schemaPath = Path.Combine(_folder, "missing.xsd");

            // A missing root schema fails with InvalidOperationException, unlike a missing
            // linkbase.
            var error = Assert.Throws<InvalidOperationException>(() => new TaxonomyReader(schemaPath, _folder, TaxonomyType.FreeFormat).LoadTaxonomy());
            Assert.Contains(schemaPath, error.Message);
        }

        [Fact]
        public void A_schema_import_that_cannot_be_read_is_left_out_and_the_rest_loads()
        {
            var schemaPath = WriteTaxonomy("lab.xml", @"<xs:import namespace=""http://example.com/m"" schemaLocation=""missing.xsd""/>");

            var taxonomy = new TaxonomyReader(schemaPath, _folder, TaxonomyType.FreeFormat).LoadTaxonomy();

            // Only the root schema is kept; the unreadable import leaves no entry.
            Assert.Equal(new[] { schemaPath }, taxonomy.ReferenceDocuments.Keys);
            // The linkbases referenced by the root schema still load.
            Assert.Equal("lab.xml", Path.GetFileName(taxonomy.LabelLinkBase.Keys.Single()));
        }
    }
}
