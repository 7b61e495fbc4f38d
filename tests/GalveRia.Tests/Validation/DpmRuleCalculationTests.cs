/*
 * Feeds formula text through the rule factory into the internal formula calculation service and
 * compares the printed results. The cases cover arithmetic, functions, malformed input,
 * tolerances, and how a result that is neither true nor false becomes a blocking error. Evaluate
 * wraps each formula in a minimal rule, reads the parsed Expression off the rule by reflection and
 * passes it to the service. Calculate prints that result, or null when there is none.
 */
using System;
using System.Xml.Linq;
using Unity;
using Validation;
using Xunit;
using IDpmValidationRuleFactory = Validation.Contracts.DpmValidation.IDpmValidationRuleFactory;

namespace GalveRia.Tests.Validation
{
    /// <summary>
    /// A DPM rule read from its XML is worked out by the formula calculation service that
    /// ValidationModule registers (internal, so resolved by its interface's type name). Rules whose
    /// cells take values from a document can't be followed under Mono (no RatDocument there).
    /// </summary>
    public class DpmRuleCalculationTests
    {
        private static string Calculate(IUnityContainer container, string formula) => Evaluate(container, formula)?.ToString();

        private static object Evaluate(IUnityContainer container, string formula)
        {
            // ValidationId and Scope are fixed; only the formula changes from case to case.
            var rule = container.Resolve<IDpmValidationRuleFactory>().FromXml(XElement.Parse(
                $"<DpmValidationRule><ValidationId>v0010_m</ValidationId><Scope>T1</Scope><Formula>{formula}</Formula></DpmValidationRule>"));
            var expression = rule.GetType().GetProperty("Expression").GetValue(rule);
            const string name = "Validation.Taxonomy.IFormulaExpressionCalculationService";
            return JoinedModules.Call(JoinedModules.ResolveInternal(container, name), name, "CalculateExpressionResult", expression);
        }

        [Fact]
        public void A_blocking_rule_whose_formula_gives_no_true_or_false_is_a_blocking_error()
        {
            const string name = "Validation.Taxonomy.IDpmValidationResultBuilder";
            // Passing true for nonPublic lets Activator use the nested builder's non-public
            // constructor.
            var builder = Activator.CreateInstance(typeof(ValidationModule).Assembly.GetType("Validation.Taxonomy.DpmValidationResult+DpmValidationResultBuilder", true), true);

            // The arguments are the calculated value (an error for the malformed "1 1 = 2"), a
            // culture, a message, and true for a blocking rule.
            var result = JoinedModules.Call(builder, name, "Create", Evaluate(JoinedModules.CreateWithServices(), "1 1 = 2"), "en-US", "Totals differ", true);

            Assert.Equal("Error", result.GetType().GetProperty("Result").GetValue(result).ToString());
            Assert.True((bool)result.GetType().GetProperty("IsBlocking").GetValue(result));
        }

        [Fact]
        public void A_rule_formula_is_worked_out_with_its_functions_and_a_malformed_one_gives_an_error()
        {
            var container = JoinedModules.CreateWithServices();

            // sum(1,2,3) and max(2,6) are both 6. 10 - 4 - 3 gives 3 only when subtraction groups
            // from the left; grouping from the right would give 9.
            Assert.Equal("True", Calculate(container, "(sum(1,2,3) == max(2,6)) and (10 - 4 - 3 = 3)"));
            Assert.Equal("False", Calculate(container, "1 + 1 = 3"));
            // A formula that cannot be parsed gives ErrorValue instead of throwing.
            Assert.Equal("Validation.Taxonomy.FormulaParser.ErrorValue", Calculate(container, "1 1 = 2"));
        }

        [Fact]
        public void Comparisons_inside_a_function_and_an_abs_inside_another_function_are_worked_out()
        {
            var container = JoinedModules.CreateWithServices();

            Assert.Equal("True", Calculate(container, "any(1 = 2, 1 = 1)"));
            // abs(-2) is 2, so max(2, 1) is 2.
            Assert.Equal("True", Calculate(container, "max(abs(-2), 1) = 2"));
        }

        [Fact]
        public void A_negative_amount_within_a_tolerance_keeps_its_whole_tolerance_when_multiplied_or_divided()
        {
            var container = JoinedModules.CreateWithServices();

            // -10 within 1 times 5 within 1 reaches -11 × 6 = -66 only if both whole tolerances
            // are applied to the negative amount.
            Assert.Equal("True", Calculate(container, "-10:1 * 5:1 = -66"));
            // 10 within 1 divided by -5 within 1 reaches 11 / -4 = -2.75 the same way.
            Assert.Equal("True", Calculate(container, "10:1 / -5:1 = -2.75"));
        }
    }
}
