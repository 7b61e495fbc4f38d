/*
 * Wraps a DynamicExpresso interpreter that compiles and runs formula expressions, with helper
 * objects exposed as the variables "iaf", "xfi", "xp", "leiFn" and "isin_fn" so expressions can
 * call their methods. Expressions are parsed against named, typed parameters into reusable
 * lambdas, or parsed and run in one step with typed values. Evaluation takes each parameter's type
 * from its runtime value and unwraps fallback values first. Alongside the main lambda, an optional
 * delta lambda "left - (right)" can be built when the expression splits at a single comparison
 * whose two sides have numeric types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using DynamicExpresso;
using SuccincT.Functional;
using SuccincT.Options;
using Validation.FormulaLinkbase.Models.Values;

namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    internal sealed class ExpressionEvaluator
    {
        /// <summary>
        /// One interpreter holds the helper variables for the instance's lifetime, and every parse
        /// and eval below goes through it.
        /// </summary>
        private readonly Interpreter _interpreter = new Interpreter();
        /// <summary>
        /// Matching is by exact type equality, so a type deriving from FactValueBase, or a type
        /// such as long or int?, does not count as numeric.
        /// </summary>
        private static readonly Type[] PotentialNumericTypes = { typeof(int), typeof(double), typeof(decimal), typeof(FactValueBase) };

        /// <summary>
        /// The helpers must be registered before any parse, because the interpreter resolves
        /// identifiers such as "xfi" at parse time.
        /// </summary>
        public ExpressionEvaluator()
        {
            RegisterIntervalArithmeticsFunctions(_interpreter);
            RegisterXbrlFunctions(_interpreter);
            RegisterXPathFunctions(_interpreter);
            RegisterLegalEntityIdentifierFunctions(_interpreter);
            RegisterInternationalSecuritiesIdentificationNumberFunctions(_interpreter);
        }

        public Lambda ParseExpression(string expression, IEnumerable<(string Name, Type Type)> parameters) =>
            _interpreter.Parse(expression, GetParametersWithTypes(parameters).ToArray());

        /// <summary>
        /// The delta is built from evaluationExpression when it has a value, otherwise from the
        /// expression itself. It is None whenever splitting or parsing fails, while the main lambda
        /// still fails loudly on a parse error.
        /// </summary>
        public ParsedExpression ParseExpressionWithEvaluatedDelta(string expression, Option<string> evaluationExpression, IReadOnlyCollection<(string Name, Type Type)> parameters) =>
            new ParsedExpression(
                ParseExpression(expression, parameters),
                evaluationExpression.OrValue(expression).Into(expr => TryParseExpressionForDelta(expr, parameters)));

        /// <summary>
        /// The result is unboxed to bool, so an expression yielding a non-bool or null throws
        /// instead of returning false.
        /// </summary>
        public bool Evaluate(Lambda expression, IEnumerable<(string Name, object Value)> parameters) =>
            (bool) EvaluateWithUnknownResultType(expression, parameters);

        public bool Evaluate(string expression, IEnumerable<(string Name, object Value)> parameters) =>
            (bool) EvaluateWithUnknownResultType(expression, parameters);

        public object EvaluateWithUnknownResultType(Lambda parsedExpression, IEnumerable<(string Name, object Value)> parameters) =>
            GetParametersWithTypesAndValues(parameters).Into(parsedExpression.Invoke);

        /// <summary>
        /// Parses and evaluates in one call, so the text is parsed again on every call.
        /// </summary>
        public object EvaluateWithUnknownResultType(string expression, IEnumerable<(string Name, object Value)> parameters) =>
            _interpreter.Eval(expression, GetParametersWithTypesAndValues(parameters).ToArray());

        private static void RegisterXbrlFunctions(Interpreter interpreter) => interpreter.SetVariable("xfi", new XbrlFunctions());

        private static void RegisterIntervalArithmeticsFunctions(Interpreter interpreter) => interpreter.SetVariable("iaf", new IntervalArithmeticsFunctions());

        private static void RegisterXPathFunctions(Interpreter interpreter) => interpreter.SetVariable("xp", new XPathFunctions());

        private static void RegisterLegalEntityIdentifierFunctions(Interpreter interpreter) => interpreter.SetVariable("leiFn", new LegalEntityIdentifierFunctions());

        private static void RegisterInternationalSecuritiesIdentificationNumberFunctions(Interpreter interpreter) => interpreter.SetVariable("isin_fn", new IsinFunctions());

        private static IEnumerable<Parameter> GetParametersWithTypes(IEnumerable<(string Name, Type Type)> parameters) =>
            parameters.Select(x => new Parameter(x.Name, x.Type));

        /// <summary>
        /// The declared type comes from the value as passed, so a null value throws here. The value
        /// handed over is the resolved fallback when the value is a FallbackValue.
        /// </summary>
        private static IEnumerable<Parameter> GetParametersWithTypesAndValues(IEnumerable<(string Name, object Value)> parameters) =>
            parameters.Select(x => new Parameter(x.Name, x.Value.GetType(), ResolveFallbackIfPassed(x.Value)));

        private static object ResolveFallbackIfPassed(object value) => !(value is FallbackValue fallbackValue) ? value : fallbackValue.GetFallBackValue();

        /// <summary>
        /// For example, "a &gt;= b + 1" splits into "a " and " b + 1", and both sides are parsed.
        /// If both return types are numeric, the difference is parsed with the right side in
        /// parentheses, so "- (b + 1)" subtracts the whole side rather than giving "a - b + 1".
        /// </summary>
        private Option<Lambda> TryParseExpressionForDelta(string expression, IReadOnlyCollection<(string Name, Type Type)> parameters) =>
            new ExpressionSplitter()
                .TrySplitExpressionAtSinglePointOfComparison(expression)
                .Map(x =>
                {
                    // A split can cut an expression into pieces that don't parse on their own. Any
                    // such exception turns into "no delta" instead of failing the whole parse.
                    try
                    {
                        var leftExpression = ParseExpression(x.Left, parameters);
                        var rightExpression = ParseExpression(x.Right, parameters);

                        return IsPotentiallyNumeric(leftExpression.ReturnType) &&
                               IsPotentiallyNumeric(rightExpression.ReturnType)
                            ? (Option<Lambda>) ParseExpression($"{leftExpression} - ({rightExpression})", parameters)
                            : Option<Lambda>.None();
                    }
                    catch (Exception)
                    {
                        return Option<Lambda>.None();
                    }
                })
                .Flatten();

        private static bool IsPotentiallyNumeric(Type type) => PotentialNumericTypes.Contains(type);
    }
}
