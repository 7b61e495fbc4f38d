/*
 * Builds the calculations module into a container, reaches its internal repositories, search
 * engine, loader, monitors and helpers by type name through reflection, and checks what they
 * return for small hand-made calculations. Most tests initialize a CalculationsModule on a fresh
 * container and resolve an internal interface by its full name. Collaborators a test never calls
 * are filled with uninitialized objects or with proxies whose every call returns null. The two
 * Windows-only tests fill the core and extension hierarchy repositories directly before asking the
 * converter or the closing handlers for their effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Calculations;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Calculations.Models;
using Common.Events;
using Data;
using Data.Events;
using GalveRia.Tests.DocumentSegments;
using Prism.Logging;
using Services.Contracts.Events;
using SuccincT.Options;
using Unity;
using Validation.Contracts;
using Xunit;

namespace GalveRia.Tests.Calculations
{
    /// <summary>
    /// The calculation hierarchy repositories as CalculationsModule registers them. A hierarchy,
    /// its sections and nodes are view models (their base reads Application.Current), and the
    /// module itself stops at its repositories under Mono (they start from CalculationHierarchy's
    /// static Empty), so that test runs on Windows only. The table calculations repository and
    /// the cell search engine are registered before that; their interfaces are internal, so they
    /// are resolved and called by name. Rules from hierarchies and the node search engine take
    /// hierarchies or taxonomy nodes, which Mono can't build: there the rule's id and terms are
    /// followed through the resource and the internal expression variable the converter builds
    /// them from. Table calculations added and removed read the document's author settings and
    /// parse their rules into view models: Mono follows the rule adding builds and the calculations
    /// a newly excluded rule removes.
    /// </summary>
    public class CalculationsModuleTests
    {
        /// <summary>
        /// Builds a variable named "v" plus row plus column, passing 0 for both numeric parts of
        /// the address; for example, At("T1", "", "010", "020") is named "v010020".
        /// </summary>
        private static Variable At(string table, string sheet, string row, string column) =>
            new Variable("v" + row + column, new CellAddress(table, sheet, row, 0, column, 0), null);

        [Fact]
        public void ACalculationIsFoundByEachOfItsIdsAndTablesAndLeftOutWhenItsRuleIsExcluded()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new CalculationsModule(container));
            const string name = "Calculations.Repositories.ICalculationsRepository";
            var repository = JoinedModules.ResolveInternal(container, name);
            // The id string "v1, v2" holds two ids, and the result and operand sit in different
            // tables, so this one calculation should be found under T1 and T2 and under either id.
            var acrossTables = new Calculation("v1, v2", "$a = $b", At("T1", "", "010", "010"), new[] { At("T2", "", "020", "010") });
            var inOneTable = new Calculation("v3", "$a = $b + $c", At("T1", "", "030", "010"), new[] { At("T1", "", "040", "010"), At("T1", "", "050", "010") });
            JoinedModules.Call(repository, name, "Initialize", new List<Calculation> { acrossTables, inOneTable });

            // The listing splits "v1, v2" into separate ids, so two calculations give three ids,
            // in the order they were added.
            Assert.Equal(new[] { "v1", "v2", "v3" }, (IEnumerable<string>)JoinedModules.Call(repository, name, "get_CalculationIds"));
            // T2 appears only as an operand table, so a lookup by table covers operand tables as
            // well as the result's table.
            Assert.Equal(new[] { acrossTables }, (IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", "T2"));
            // Asking for both ids of acrossTables, in either order, still returns that calculation
            // once.
            Assert.Equal(new[] { acrossTables }, (IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", new List<string> { "v2", "v1" }));
            // A table that no calculation touches gives an empty sequence rather than null or an
            // exception.
            Assert.Empty((IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", "T3"));
            // The resolver is made from upper-case "V3" while the id is "v3", so the next
            // assertion holds only if exclusion matching ignores case.
            var excluded = container.Resolve<Func<string, IExcludedRuleResolver>>()("V3");
            Assert.Equal(new[] { acrossTables }, (IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", "T1", excluded));
            // Excluding just one of a calculation's two ids is enough to drop the whole
            // calculation from the T2 lookup.
            Assert.Empty((IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", "T2", container.Resolve<Func<string, IExcludedRuleResolver>>()("V2")));
        }

        /// <summary>
        /// The rule that adding puts on a result cell: the expression with each operand's whole
        /// name turned into the placeholder of its place, which the anchor ids then fill.
        /// </summary>
        [Fact]
        public void AnAddedCalculationsRuleReadsEachOperandByItsAnchorIdInTheVariablesOrder()
        {
            // "b" is a prefix of "b_1", so replacing every occurrence of the text "b" would also
            // change "b_1"; only whole names may be replaced.
            Variable Named(string variable, string row) => new Variable(variable, new CellAddress("T1", "", row, 0, "010", 0), null);
            var calculation = new Calculation("v3", "sum(b) - b_1 + b", Named("a", "030"), new[] { Named("b", "040"), Named("b_1", "050") });

            // The extension method is found by name in the module's assembly and invoked with a
            // null target as a static method.
            var pattern = (string)typeof(CalculationsModule).Assembly.GetType("Calculations.Extensions.CalculationExtensions", true)
                .GetMethod("CreatePatternFromExpression").Invoke(null, new object[] { calculation });

            // {0} stands for b and {1} for b_1, following the variables' order, so "sum(b) - b_1 +
            // b" becomes "sum(id40) - id50 + id40".
            Assert.Equal("sum(id40) - id50 + id40", string.Format(pattern, "id40", "id50"));
        }

        /// <summary>
        /// Rules newly excluded from a document's tables are turned into the calculations to remove
        /// from them. Mono stops CalculationsModule before its services and can't build a document
        /// (its author settings carry a WPF font), so the update service is made with the module's
        /// repository and the exclusion resolver ValidationModule registers, and its other services
        /// uncalled.
        /// </summary>
        [Fact]
        public void ANewlyExcludedRulePatternPicksEachCalculationOneOfWhoseIdsItMatches()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new CalculationsModule(container));
            const string name = "Calculations.Repositories.ICalculationsRepository";
            var repository = JoinedModules.ResolveInternal(container, name);
            // twoIds has one id starting with w and one with v, matched has only a v id, and other
            // has only a w id, so a V pattern should select the first two.
            var twoIds = new Calculation("w1, v2", "b", At("T1", "", "010", "010"), new[] { At("T1", "", "020", "010") });
            var matched = new Calculation("v3", "b", At("T1", "", "030", "010"), new[] { At("T1", "", "040", "010") });
            var other = new Calculation("w4", "b", At("T1", "", "050", "010"), new[] { At("T1", "", "060", "010") });
            JoinedModules.Call(repository, name, "Initialize", new List<Calculation> { twoIds, matched, other });
            var assembly = typeof(CalculationsModule).Assembly;
            // GetUninitializedObject creates an instance without running any constructor, which is
            // enough to pass to the service for collaborators this test never calls.
            object Uncalled(string type) => FormatterServices.GetUninitializedObject(assembly.GetType(type, true));
            var type = assembly.GetType("Calculations.Services.DocumentTablesCalculationUpdateService", true);
            // The constructor arguments are matched by position; if their order or number changes,
            // CreateInstance throws MissingMethodException instead of building the service.
            var service = Activator.CreateInstance(type, repository, container.Resolve<Func<IEnumerable<string>, IExcludedRuleResolver>>(),
                Uncalled("Calculations.Services.TableCalculationAddingService"), Uncalled("Services.CalculationAdaptor.TableDataAdaptorResolutionService"),
                Uncalled("Calculations.Services.TableCalculationRemovalService"), Uncalled("Services.CalculationAdaptor.CircularReferenceResolutionService"));

            // ToRuleIds is a non-public instance method, so it is reached through reflection; its
            // result goes straight into FindCalculations below.
            var ruleIds = type.GetMethod("ToRuleIds", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { new[] { "V*" } });

            // The upper-case wildcard "V*" picks twoIds through its second id "v2" and picks
            // matched through "v3", while "w4" stays out; results come in insertion order.
            Assert.Equal(new[] { twoIds, matched }, (IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", ruleIds));
        }

        /// <summary>Takes the calls to an interface and does nothing.</summary>
        private sealed class TakesCalls : RealProxy
        {
            public TakesCalls(Type type) : base(type) { }

            /// <summary>
            /// Answers every call with a ReturnMessage that carries a null return value and no out
            /// arguments, so void methods return at once.
            /// </summary>
            public override IMessage Invoke(IMessage message) => new ReturnMessage(null, null, 0, null, (IMethodCallMessage)message);
        }

        /// <summary>
        /// A taxonomy's calculation set, grouped by entry point, reaches the table calculations
        /// through the module's monitor and loader. The hierarchy repositories the loader also
        /// clears hold view models Mono can't build, so they and the unused parser take the calls.
        /// </summary>
        [Fact]
        public void ALoadedCalculationSetFillsTheTableCalculationsWithItsEntryPointsAndABlankSourceEmptiesThem()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new CalculationsModule(container));
            const string name = "Calculations.Repositories.ICalculationsRepository";
            var repository = JoinedModules.ResolveInternal(container, name);
            var assembly = typeof(CalculationsModule).Assembly;
            // Each proxy is typed as the named interface, so the loader's constructor accepts it,
            // and any call the loader makes on it has no effect.
            object Taking(string type) => new TakesCalls(assembly.GetType(type, true)).GetTransparentProxy();
            // The arguments are matched by position: repository, parser, core repository, entry
            // points repository, extension repository and logger; only the entry points repository
            // is a real, in-memory one.
            var loader = Activator.CreateInstance(assembly.GetType("Calculations.CalculationsLoader", true), repository,
                Taking("Calculations.Services.ICalculationHierarchyParser"), Taking(typeof(ICoreCalculationsHierarchyRepository).FullName),
                Activator.CreateInstance(assembly.GetType("Calculations.Repositories.InMemoryCalculationEntryPointsRepository", true)),
                Taking("Calculations.Repositories.IExtensionCalculationHierarchyRepository"), container.Resolve<ILoggerFacade>());
            // The monitor wraps the loader and is driven through IHandles, the same contract an
            // event delivery would use.
            var monitor = (IHandles<CalculationsLoadedEvent>)Activator.CreateInstance(
                assembly.GetType("Calculations.Monitors.UpdateRepositoryOnCalculationSourceLoadedMonitor", true), loader);
            // Each entry point holds one calculation whose result is T1 row 010 and whose single
            // operand is T2 row 020; only the id differs.
            string Entry(string entryPoint, string id) => $@"<EntryPoint Id=""{entryPoint}""><Calculations><Calculation Id=""{id}"" Expression=""$a = $b"">
                <ResultVariable Name=""a""><CellAddress TableCode=""T1"" RowCode=""010"" ColumnCode=""010"" /></ResultVariable>
                <Variables><Variable Name=""b""><CellAddress TableCode=""T2"" RowCode=""020"" ColumnCode=""010"" /></Variable></Variables>
                </Calculation></Calculations></EntryPoint>";
            // Because ep1 carries v1 and ep2 carries v2, the loaded ids show which entry point was
            // chosen.
            var source = $@"<?xml version=""1.0"" encoding=""utf-8""?><CalculationContainer><EntryPoints>{Entry("ep1", "v1")}{Entry("ep2", "v2")}</EntryPoints></CalculationContainer>";

            // Naming "ep2" loads only that entry point's calculations, so v1 under ep1 never
            // reaches the repository.
            monitor.Handle(new CalculationsLoadedEvent(source, "ep2"));
            Assert.Equal(new[] { "v2" }, (IEnumerable<string>)JoinedModules.Call(repository, name, "get_CalculationIds"));
            // The operand's row code survives XML parsing: the T2 lookup finds exactly one
            // calculation, and its only variable still reads row 020.
            Assert.Equal("020", ((IEnumerable<Calculation>)JoinedModules.Call(repository, name, "FindCalculations", "T2")).Single().Variables.Single().CellAddress.RowCode);

            // An empty source empties the repository instead of keeping v2, whichever entry point
            // is named.
            monitor.Handle(new CalculationsLoadedEvent("", "ep1"));
            Assert.Empty((IEnumerable<string>)JoinedModules.Call(repository, name, "get_CalculationIds"));
        }

        [Fact]
        public void ATableCellIsFoundInTheDocumentsCellReferencesByItsRowAndColumnCodesWhateverItsSheet()
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new CalculationsModule(container));
            const string name = "Calculations.SearchEngines.ICellSearchEngine";
            var engine = JoinedModules.ResolveInternal(container, name);
            // Neither the anchor nor the document has its constructor run; the search reads only
            // the document's cell reference cache, and the anchor is compared by reference.
            var anchor = (ITagAnchor)FormatterServices.GetUninitializedObject(typeof(InlineTagAnchor));
            var document = (RatDocument)FormatterServices.GetUninitializedObject(typeof(RatDocument));
            // The cache maps a table code to keys made of a row code and a column code separated
            // by a space, here "010 020" in T1.
            var cache = new Dictionary<string, IDictionary<string, ITagAnchor>> { ["T1"] = new Dictionary<string, ITagAnchor> { ["010 020"] = anchor } };
            // The cache's auto-property backing field is written by its field name, so renaming
            // the property breaks this line.
            typeof(RatDocument).GetField("<TableCellReferenceCache>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(document, cache);

            Option<ITagAnchor> Find(Variable variable) => (Option<ITagAnchor>)JoinedModules.Call(engine, name, "TryGetTagAnchorByRcCode", document, variable);

            // The sheet "EUR" plays no part in the lookup: the key is row then column, so 010/020
            // matches, while the swapped 020/010 on the next line does not.
            Assert.Same(anchor, Find(At("T1", "EUR", "010", "020")).Value);
            Assert.False(Find(At("T1", "", "020", "010")).HasValue);
            Assert.False(Find(At("T2", "", "010", "020")).HasValue);
            // GetCellCode puts the sheet in front of the row and column codes, separated by
            // spaces, which is not the form of the cache key above.
            Assert.Equal("EUR 010 020", JoinedModules.Call(engine, name, "GetCellCode", "EUR", "010", "020"));
        }

        [Fact]
        public void AnAddressWithoutSheetsWrittenToXmlAndReadBackIsTheSameAddress()
        {
            // The deserialized object is a new instance, so Assert.Equal passes only if
            // CellAddress compares equal by its values.
            var address = new CellAddress("T1", "", "010", 0, "020", 0);
            var serializer = new XmlSerializer(typeof(CellAddress));
            var xml = new StringWriter();
            serializer.Serialize(xml, address);

            Assert.Equal(address, serializer.Deserialize(new StringReader(xml.ToString())));
        }

        [WindowsFact]
        public void EachTotalWithWeightedPartsBecomesAFormulaRuleNamedBySectionAndTotal()
        {
            var container = JoinedModules.CreateWithServices();
            JoinedModules.Initialize(new CalculationsModule(container));
            // Every node sits in role c_01.00; the label gives both the suffix after "ifrs:" and
            // the two following string arguments.
            CalculationNode Node(decimal weight, string label, params CalculationNode[] children) =>
                new CalculationNode("role/c_01.00", weight, "ifrs:" + label, label, label, children);
            // Assets totals Current with weight 1, Impairment with -1 and Memo with 0.
            var total = Node(1, "Assets", Node(1, "Current"), Node(-1, "Impairment"), Node(0, "Memo"));
            container.Resolve<ICoreCalculationsHierarchyRepository>().Initialize(new CalculationHierarchy("ERROR", new[] { new CalculationSection("role/c_01.00", "C 01.00", new[] { total }) }));
            var document = (RatDocument)FormatterServices.GetUninitializedObject(typeof(RatDocument));
            // The document is built without a constructor, and only its TaxonomyReferences backing
            // field is set, to the repository registered by the services.
            DocumentSegmentsModuleTests.SetBackingField(document, nameof(RatDocument.TaxonomyReferences), container.Resolve<ITaxonomyReferencesRepository>());

            // Single throws on zero or several rules, so the one-total hierarchy must yield
            // exactly one rule, with labels asked for in "en".
            var rule = container.Resolve<ICalculationHierarchyToRulesConverter>().GetFormulaLinkbaseValidationRules(document, "en").Single();

            Assert.Equal("CIP_(C 01.00)_Assets", rule.Id);
            // Operands are lettered in order, with A for the total; the -1 weight shows as a
            // minus, and the zero-weighted Memo drops out of both the expression and the labels.
            Assert.Equal("A = B - C", rule.DisplayExpression);
            Assert.Equal("[Assets] = [Current] - [Impairment]", rule.Labels.Single().Value);
        }

        [Fact]
        public void ARulesIdNamesItsSectionAndTotalAndItsTermsCarryTheirWeights()
        {
            var assembly = typeof(CalculationsModule).Assembly;
            // The pattern is a non-public static resource string: {0} takes the section label and
            // {1} the total's label.
            var pattern = (string)assembly.GetType("Calculations.Properties.Resources", true).GetProperty("CalculationIdPattern", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal("CIP_(C 01.00)_Assets", string.Format(pattern, "C 01.00", "Assets"));

            var variable = assembly.GetType("Calculations.Models.ExpressionVariable", true);
            // Each call builds a new variable whose first argument is 1, which shows as the letter
            // B, and then calls the named parameterless method on it.
            string Term(decimal weight, string form) =>
                (string)variable.GetMethod(form, Type.EmptyTypes).Invoke(Activator.CreateInstance(variable, 1, weight, "ifrs:Impairment", "Impairment"), null);
            // For a weight other than ±1, the expression form keeps the decimal suffix M and the
            // display form drops it.
            Assert.Equal("- 2.5M * B", Term(-2.5m, "ToExpression"));
            Assert.Equal("- 2.5 * B", Term(-2.5m, "ToDisplayExpression"));
            // A weight of 1 writes no factor, and the label form uses the bracketed label in place
            // of the letter.
            Assert.Equal("+ [Impairment]", Term(1, "ToLabel"));
            Assert.Equal("- B", Term(-1, "ToExpression"));
        }

        [WindowsFact]
        public void ClosingTheDocumentEmptiesItsExtensionHierarchyAndKeepsTheTaxonomysCoreHierarchy()
        {
            var container = JoinedModules.CreateContainer();
            JoinedModules.Initialize(new CalculationsModule(container));
            var repository = container.Resolve<ICoreCalculationsHierarchyRepository>();
            repository.Initialize(new CalculationHierarchy("ERROR", new[] { new CalculationSection("role/c_01.00", "C 01.00", new CalculationNode[0]) }));
            var extension = container.Resolve<IExtensionCalculationHierarchyRepository>();
            extension.Initialize(new CalculationHierarchy("ERROR", new[] { new CalculationSection("role/x_01", "X 01", new CalculationNode[0]) }));

            // Unity's ResolveAll returns only named registrations, so the handlers reached here
            // are the ones the module registers under names.
            foreach (var handler in container.ResolveAll<IHandles<DocumentClosingEvent>>())
            {
                // The ids are fresh and match nothing loaded, yet the extension hierarchy is still
                // emptied.
                handler.Handle(new DocumentClosingEvent(Guid.NewGuid(), Guid.NewGuid()));
            }

            Assert.True(repository.TryFindCalculationSection("role/c_01.00").HasValue);
            // Clearing restores the shared static Empty instance rather than building a new empty
            // hierarchy, which is why this is a reference check.
            Assert.Same(CalculationHierarchy.Empty, extension.CalculationHierarchy);
        }
    }
}
