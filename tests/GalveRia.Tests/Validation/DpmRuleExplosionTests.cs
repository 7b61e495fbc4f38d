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
        private const string Initialization = "Validation.Taxonomy.DpmRuleInitialization.";
        private static readonly Type CacheType = typeof(ValidationModule).Assembly.GetType("Validation.Taxonomy.ITableCellCodesCache", true);
        private static readonly Type RuleType = typeof(ValidationModule).Assembly.GetType("Validation.Taxonomy.DpmValidationRule.IDpmValidationRule", true);

        private static object CreateInitializer(IUnityContainer container, RatDocument document, string name)
        {
            var cache = ((Delegate)container.Resolve(typeof(Func<,>).MakeGenericType(typeof(ITablesContainer), CacheType))).DynamicInvoke(document);
            var initializerType = typeof(ValidationModule).Assembly.GetType(Initialization + name, true);
            return ((Delegate)container.Resolve(typeof(Func<,,>).MakeGenericType(typeof(IRatDocument), CacheType, initializerType))).DynamicInvoke(document, cache);
        }

        private static Array Rules(IUnityContainer container, params (string scope, string formula)[] rules)
        {
            var factory = container.Resolve<IDpmValidationRuleFactory>();
            var array = Array.CreateInstance(RuleType, rules.Length);
            for (var i = 0; i < rules.Length; i++)
            {
                array.SetValue(factory.FromXml(XElement.Parse(
                    $"<DpmValidationRule><ValidationId>v{i}</ValidationId><Scope>{rules[i].scope}</Scope><Formula>{rules[i].formula}</Formula></DpmValidationRule>")), i);
            }

            return array;
        }

        private static string[] Formulas(object rules) =>
            ((IEnumerable)rules).Cast<object>().Select(r => r.GetType().GetProperty("Expression").GetValue(r).ToString()).ToArray();

        [Fact]
        public void OnlyRulesOverWholeAxesAreExplodedAndADocumentWithoutTheirTableGivesNone()
        {
            var container = JoinedModules.CreateWithServices();
            var document = ValidationResultsTests.CreateDpmDocument(container);
            var outer = CreateInitializer(container, document, "IOuterExplosiveRulesInitializer");
            var rules = Rules(container, ("T1, c999", "1 = 1"), ("T1", "1 = 1"));

            Assert.Empty(Formulas(JoinedModules.Call(outer, Initialization + "IOuterExplosiveRulesInitializer", "GetExplodedRules", rules, null)));
        }

        [Fact]
        public void OnlyARuleWithACellReferenceOverAWholeAxisIsExplodedInsideAndWithoutRowsItKeepsTheAxis()
        {
            var container = JoinedModules.CreateWithServices();
            var document = ValidationResultsTests.CreateDpmDocument(container);
            var inner = CreateInitializer(container, document, "IInnerExplosiveRulesInitializer");
            var rules = Rules(container, ("T1", "{T1, r999, c010} = 0"), ("T1", "{T1, r010, c010} = 0"));

            Assert.Equal(new[] { "\"T1 \",\"T1 C010All Rows = 0\"" }, Formulas(JoinedModules.Call(inner, Initialization + "IInnerExplosiveRulesInitializer", "GetExplodedRules", rules)));
        }
    }
}
