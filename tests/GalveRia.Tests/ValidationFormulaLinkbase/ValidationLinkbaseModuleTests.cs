/*
 * Drives ValidationLinkbaseModule through a Unity container by serializing a ValidationRules model
 * to XML and handing it to the named monitor that handles FormulaLinkbaseValidationsLoadedEvent.
 * The internal repository and its rules are then reached by type name through JoinedModules
 * helpers and reflection, so every result comes back as a plain object. One test instead calls an
 * internal XPath function directly, with no container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Common.Events;
using Common.Logging;
using Prism.Logging;
using Services.Contracts.Events;
using SuccincT.Options;
using Unity;
using Validation.FormulaLinkbase;
using Validation.FormulaLinkbase.Contracts;
using ValidationRules.Models;
using ValidationRules.Models.Assertions;
using ValidationRules.Models.Filters;
using ValidationRules.Models.Filters.BaseFilters;
using ValidationRules.Models.Variables;
using Xunit;

namespace GalveRia.Tests.ValidationFormulaLinkbase
{
    /// <summary>
    /// Formula linkbase rules as ValidationLinkbaseModule registers them: the rules a taxonomy
    /// ships are parsed into the rules repository when they are loaded, one that can't be parsed
    /// is left out, and the entry point's disabled rules are kept. (The repository is internal to
    /// the program, so the test reads it by reflection; a whole document can't be made under Mono
    /// to run the rules on.)
    /// </summary>
    public class ValidationLinkbaseModuleTests
    {
        /// <summary>
        /// Full name of the internal repository interface, passed to JoinedModules both to resolve
        /// the instance and to pick which of its members to call.
        /// </summary>
        private const string Repository = "Validation.FormulaLinkbase.Repositories.IValidationRulesRepository";

        /// <summary>
        /// Each test gets a new container, so rules loaded by one test can't leak into another's
        /// repository.
        /// </summary>
        private static IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new Log4NetLogger());
            new ValidationLinkbaseModule(container).Initialize();
            return container;
        }

        /// <summary>
        /// Builds a rule with one English label and a value assertion "a &gt;= 0" over one fact
        /// variable filtered to ex:Assets; the first test passes a calculation node id that isn't a
        /// GUID to get the rule that fails to parse.
        /// </summary>
        private static ValidationRule CreateRule(string id, string calculationNodeId = null) =>
            new ValidationRule(id, "Error", new[] { new RuleAttribute("en", "Assets are not negative") },
                new RuleAttribute[0], "{a} >= 0",
                new ValueAssertion(null, "a >= 0", true,
                    new VariableBase[] { new FactVariable("a", false, null, new FilterSet(new ConceptNameFilter("ex:Assets", true))) },
                    new FilterSet(new FilterBase[0]))
                {
                    GroupingType = "CartesianProduct",
                    CalculationNodeId = calculationNodeId
                });

        /// <summary>
        /// global:: makes the name resolve from the root namespace, so it isn't looked up among the
        /// other namespaces in scope.
        /// </summary>
        private static string Serialize(global::ValidationRules.Models.Validation validation)
        {
            var text = new StringWriter();
            // The text is read only after the using block disposes the XmlWriter, which flushes
            // it; reading inside the block could return incomplete XML.
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(global::ValidationRules.Models.Validation)).Serialize(writer, validation);
            }

            return text.ToString();
        }

        [Fact]
        public void LoadedRulesAreParsedIntoTheRepositoryLeavingOutOneThatCannotBeParsed()
        {
            var container = CreateContainer();
            // The precondition names both rules, while the disabled list names v0030_m, which has
            // no rule; the test checks that this string still comes back from the repository
            // unchanged.
            var entryPoint = new EntryPoint("http://example.com/ep/full", new[] { new Precondition("true", "v0010_m v0020_m") })
            {
                DisabledRuleListString = "v0030_m"
            };
            var sourceXml = Serialize(new global::ValidationRules.Models.Validation(new[] { entryPoint }, new Parameter[0],
                new[] { CreateRule("v0010_m"), CreateRule("v0020_m", "not a guid") }));

            // The monitor is resolved by its registration name; the event carries the XML, the
            // entry point "full" and the language "en".
            container.Resolve<IHandles<FormulaLinkbaseValidationsLoadedEvent>>("UpdateRepositoryOnValidationSourceLoadedMonitor")
                .Handle(new FormulaLinkbaseValidationsLoadedEvent(sourceXml, "full", "en"));

            var repository = JoinedModules.ResolveInternal(container, Repository);
            // The id array is cast to object so that it arrives as GetRules' one argument.
            IEnumerable<object> GetRules(string id) =>
                (IEnumerable<object>) JoinedModules.Call(repository, Repository, "GetRules", (object)new[] { id });

            var rule = Assert.Single(GetRules("v0010_m"));
            // ToList forces the enumeration, so a lookup that runs lazily still throws inside the
            // lambda that Assert.Throws watches.
            Assert.Throws<KeyNotFoundException>(() => GetRules("v0020_m").ToList());
            Assert.Equal("v0010_m", rule.GetType().GetProperty("Id").GetValue(rule));
            Assert.Equal("Assets are not negative", rule.GetType().GetMethod("TryGetDescription").Invoke(rule, new object[] { "en" }));
            // The property getter is called by its accessor name; its Option holds the entry
            // point's disabled list.
            Assert.Equal("v0030_m", ((Option<string>) JoinedModules.Call(repository, Repository, "get_DisabledRuleListString")).Value);
        }

        [Fact]
        public void ARuleWithoutVariablesWhoseExpressionHoldsGivesASuccessfulResult()
        {
            var container = CreateContainer();
            var rule = new ValidationRule("v0040_m", "Error", new RuleAttribute[0], new RuleAttribute[0], "1 < 2",
                new ValueAssertion(null, "1 < 2", false, new VariableBase[0], new FilterSet(new FilterBase[0])));
            container.Resolve<IHandles<FormulaLinkbaseValidationsLoadedEvent>>("UpdateRepositoryOnValidationSourceLoadedMonitor")
                .Handle(new FormulaLinkbaseValidationsLoadedEvent(Serialize(new global::ValidationRules.Models.Validation(
                    new[] { new EntryPoint("full", new[] { new Precondition("true", "v0040_m") }) }, new Parameter[0], new[] { rule })), "full", "en"));
            var loaded = ((IEnumerable<object>) JoinedModules.Call(JoinedModules.ResolveInternal(container, Repository), Repository,
                "GetRules", (object)new[] { "v0040_m" })).Single();
            var assertion = loaded.GetType().GetProperty("Assertion").GetValue(loaded);
            var parameterType = typeof(ValidationLinkbaseModule).Assembly.GetType("Validation.FormulaLinkbase.Models.Parameters.ResolvedParameter", true);
            // Array.CreateInstance gives an empty array of the right element type, which is known
            // only at run time; the context gets null as its first argument.
            var context = Activator.CreateInstance(typeof(ValidationLinkbaseModule).Assembly.GetType("Validation.FormulaLinkbase.Models.FactFilteringContext", true),
                null, Array.CreateInstance(parameterType, 0));

            // A rule with no variables is expected to give exactly one result, and that result is
            // Success because 1 < 2 holds.
            var results = (IEnumerable<AssertionResult>) JoinedModules.Call(assertion, "Validation.FormulaLinkbase.Models.Assertions.IAssertion",
                "Assert", context, false);

            Assert.Equal(AssertionResultType.Success, Assert.Single(results).Result);
        }

        [Fact]
        public void AYearMonthDurationCountsItsYearsAndMonths()
        {
            var functionsType = typeof(ValidationLinkbaseModule).Assembly.GetType("Validation.FormulaLinkbase.Services.ExpressionEvaluator.XPathFunctions", true);

            // Duration "P1Y2M" should come out as 365 + 2 * 30 = 425 days, so a year counts as 365
            // days and a month as 30.
            var duration = (TimeSpan) functionsType.GetMethod("YearMonthDuration").Invoke(Activator.CreateInstance(functionsType), new object[] { "P1Y2M" });

            Assert.Equal(TimeSpan.FromDays(365 + 2 * 30), duration);
        }

        [Fact]
        public void RulesLoadedWithoutSourceLeaveTheRepositoryEmpty()
        {
            var container = CreateContainer();
            var monitor = container.Resolve<IHandles<FormulaLinkbaseValidationsLoadedEvent>>("UpdateRepositoryOnValidationSourceLoadedMonitor");
            monitor.Handle(new FormulaLinkbaseValidationsLoadedEvent(Serialize(new global::ValidationRules.Models.Validation(
                new[] { new EntryPoint("full", new[] { new Precondition("true", "v0010_m") }) }, new Parameter[0],
                new[] { CreateRule("v0010_m") })), "full", "en"));

            var repository = JoinedModules.ResolveInternal(container, Repository);
            // After a real source has loaded, the repository holds v0010_m.
            Assert.False((bool) JoinedModules.Call(repository, Repository, "get_IsEmpty"));

            // A source of only whitespace, sent to the same monitor, is expected to empty the same
            // repository instance again.
            monitor.Handle(new FormulaLinkbaseValidationsLoadedEvent(" ", "full", "en"));

            Assert.True((bool) JoinedModules.Call(repository, Repository, "get_IsEmpty"));
        }
    }
}
