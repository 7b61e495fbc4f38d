/*
 * Builds the internal DPM explosion types by reflection and runs them on a table-less DPM
 * document. CreateInitializer first gets a cell codes cache for the document, then hands the
 * document and cache to the initializer factory. Rules turns (scope, formula, extra XML) tuples
 * into a typed array of parsed rules. Formulas reads each returned rule's Expression. The internal
 * methods are called through JoinedModules.Call, with the interface's full name.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using Data;
using Unity;
using Validation;
using Xunit;
using IDpmValidationRuleFactory = Validation.Contracts.DpmValidation.IDpmValidationRuleFactory;

namespace GalveRia.Tests.Validation
{
    /// <summary>
    /// DPM rule explosion as ValidationModule registers it: the outer and inner explosive rule
    /// initializers its factories build for a document and its cell codes cache (internal types,
    /// reached by name). Mono follows them on the program's RatDocument with no tables: a table
    /// reference and a table cell are view models (their base reads Application.Current). Which
    /// of the taxonomy's rules reach explosion (DpmRulesInitializer) needs an ApplicationTaxonomy,
    /// whose TaxonomyNode keeps a WPF colour, so Mono can't build one.
    /// </summary>
    public class DpmRuleExplosionTests
    {
        /// <summary>
        /// Namespace prefix for the internal rule initialization types. It is joined to an
        /// interface name both to load the type and to tell JoinedModules.Call which interface
        /// declares the method.
        /// </summary>
        private const string Initialization = "Validation.Taxonomy.DpmRuleInitialization.";
        /// <summary>
        /// Passing true to GetType makes a missing type throw when the class is first used, instead
        /// of leaving the field null.
        /// </summary>
        private static readonly Type CacheType = typeof(ValidationModule).Assembly.GetType("Validation.Taxonomy.ITableCellCodesCache", true);
        private static readonly Type RuleType = typeof(ValidationModule).Assembly.GetType("Validation.Taxonomy.DpmValidationRule.IDpmValidationRule", true);

        /// <summary>
        /// The cache factory's signature is only known at run time, so the Func type is closed with
        /// MakeGenericType, resolved from the container and invoked with DynamicInvoke. The cache
        /// must exist first because the initializer factory takes it as its second argument.
        /// </summary>
        private static object CreateInitializer(IUnityContainer container, RatDocument document, string name)
        {
            var cache = ((Delegate)container.Resolve(typeof(Func<,>).MakeGenericType(typeof(ITablesContainer), CacheType))).DynamicInvoke(document);
            var initializerType = typeof(ValidationModule).Assembly.GetType(Initialization + name, true);
            return ((Delegate)container.Resolve(typeof(Func<,,>).MakeGenericType(typeof(IRatDocument), CacheType, initializerType))).DynamicInvoke(document, cache);
        }

        /// <summary>
        /// Overload for rules with no extra XML: an empty third part adds nothing inside the rule
        /// element.
        /// </summary>
        private static Array Rules(IUnityContainer container, params (string scope, string formula)[] rules) =>
            Rules(container, rules.Select(r => (r.scope, r.formula, string.Empty)).ToArray());

        /// <summary>
        /// The array is created with the internal rule interface as its element type, so it matches
        /// the parameter type of the reflected GetExplodedRules and IsRuleValidForTables.
        /// </summary>
        private static Array Rules(IUnityContainer container, params (string scope, string formula, string more)[] rules)
        {
            var factory = container.Resolve<IDpmValidationRuleFactory>();
            var array = Array.CreateInstance(RuleType, rules.Length);
            // Each rule gets the id v0, v1 and so on from its index. Scope, formula and extra XML
            // are pasted into the element text as they are.
            for (var i = 0; i < rules.Length; i++)
            {
                array.SetValue(factory.FromXml(XElement.Parse(
                    $"<DpmValidationRule><ValidationId>v{i}</ValidationId><Scope>{rules[i].scope}</Scope><Formula>{rules[i].formula}</Formula>{rules[i].more}</DpmValidationRule>")), i);
            }

            return array;
        }

        /// <summary>
        /// Expression is read by reflection because the rule type is internal. Its ToString form is
        /// what the assertions compare.
        /// </summary>
        private static string[] Formulas(object rules) =>
            ((IEnumerable)rules).Cast<object>().Select(r => r.GetType().GetProperty("Expression").GetValue(r).ToString()).ToArray();

        [Fact]
        public void OnlyRulesOverWholeAxesAreExplodedAndADocumentWithoutTheirTableGivesNone()
        {
            var container = JoinedModules.CreateWithServices();
            var document = ValidationResultsTests.CreateDpmDocument(container);
            var outer = CreateInitializer(container, document, "IOuterExplosiveRulesInitializer");
            var rules = Rules(container, ("T1, c999", "1 = 1"), ("T1", "1 = 1"));

            // The document has no tables. So nothing comes back for the rule over the whole table,
            // nor for the single-column rule that is not exploded at all.
            Assert.Empty(Formulas(JoinedModules.Call(outer, Initialization + "IOuterExplosiveRulesInitializer", "GetExplodedRules", rules, null)));
        }

        [Fact]
        public void OnlyARuleWithACellReferenceOverAWholeAxisIsExplodedInsideAndWithoutRowsItKeepsTheAxis()
        {
            var container = JoinedModules.CreateWithServices();
            var document = ValidationResultsTests.CreateDpmDocument(container);
            var inner = CreateInitializer(container, document, "IInnerExplosiveRulesInitializer");
            var rules = Rules(container, ("T1", "{T1, r999, c010} = 0"), ("T1", "{T1, r010, c010} = 0"));

            // Of the two rules, exactly one expression comes back. Because the document has no
            // rows, the column reference stays over the whole axis and is written as "C010All
            // Rows".
            Assert.Equal(new[] { "\"T1 \",\"T1 C010All Rows = 0\"" }, Formulas(JoinedModules.Call(inner, Initialization + "IInnerExplosiveRulesInitializer", "GetExplodedRules", rules)));
        }

        [Fact]
        public void ARuleIsValidatedWhenItsTablesAreInTheDocumentAndNoneItExcludesOrWhenItsPreconditionHolds()
        {
            var container = JoinedModules.CreateWithServices();
            const string name = Initialization + "IRuleScopeVerificator";
            var verificator = JoinedModules.ResolveInternal(container, name);
            var rules = Rules(container,
                ("C 01.00", "1 = 1", "<Tables><TableEntry>C 01</TableEntry><TableEntry>!C 02</TableEntry></Tables>"),
                ("C 01.00", "1 = 1", "<Precondition>IsFiled('C 03')</Precondition><Tables><TableEntry>C 01</TableEntry></Tables>"),
                ("All Tables", "1 = 1", "<Tables><TableEntry>C 09</TableEntry></Tables>"));
            // Checks one of the parsed rules against the tables present and the ones that are
            // non-empty. The trailing null fills the method's last parameter.
            bool IsValid(int rule, string[] tables, params string[] nonEmptyTables) =>
                (bool)JoinedModules.Call(verificator, name, "IsRuleValidForTables", rules.GetValue(rule), tables, nonEmptyTables, null);

            // Rule 0 needs a table under C 01 and none under C 02: C 01.00 with C 03.00 passes,
            // adding C 02.00 excludes it, and C 03.00 alone lacks C 01.
            Assert.True(IsValid(0, new[] { "C 01.00", "C 03.00" }));
            Assert.False(IsValid(0, new[] { "C 01.00", "C 02.00" }));
            Assert.False(IsValid(0, new[] { "C 03.00" }));
            // Rule 1's precondition IsFiled('C 03') holds only when C 03.00 is among the non-empty
            // tables. With only C 01.00 non-empty, the rule is not validated.
            Assert.True(IsValid(1, new[] { "C 01.00", "C 03.00" }, "C 03.00"));
            Assert.False(IsValid(1, new[] { "C 01.00", "C 03.00" }, "C 01.00"));
            // A rule scoped to All Tables is validated even when the document has no tables.
            Assert.True(IsValid(2, new string[0]));
        }
    }
}
