/*
 * Binds names for a formula filter expression and evaluates it with ExpressionEvaluator. Evaluate
 * declares the current value variable, each referenced variable as FactValueBase, and each
 * selected parameter with the type of its resolved value. It then parses the expression against
 * those declarations and evaluates it with the matching values from the filtering context.
 * EvaluateWithUnknownResultType skips the declaration step and binds the variables and parameters
 * without any current value. Only parameters whose names were given at construction are taken from
 * the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Validation.FormulaLinkbase.Models;
using Validation.FormulaLinkbase.Models.Parameters;
using Validation.FormulaLinkbase.Models.Values;

namespace Validation.FormulaLinkbase.Services.ExpressionEvaluator
{
    /// <summary>
    /// Evaluates a filter's test expression with the value under test bound to the current value
    /// variable, the referenced variables to their resolved values and the named parameters to
    /// their resolved values.
    /// </summary>
    internal sealed class ExpressionWithCurrentValueVariableEvaluator
    {
        private readonly ExpressionEvaluator _evaluator = new ExpressionEvaluator();
        private readonly string _expression;
        private readonly IReadOnlyCollection<string> _referencedVariables;
        private readonly IReadOnlyCollection<string> _parameterNames;
        private readonly Type _currentValueType;

        /// <summary>
        /// With this constructor and the next, the parameter-name list is empty, so no context
        /// parameter is ever bound. A null currentValueType means each value's runtime type is
        /// declared instead.
        /// </summary>
        public ExpressionWithCurrentValueVariableEvaluator(string expression, IReadOnlyCollection<string> referencedVariables)
            : this(expression, referencedVariables, Enumerable.Empty<string>(), null)
        {
        }

        public ExpressionWithCurrentValueVariableEvaluator(string expression, IReadOnlyCollection<string> referencedVariables, Type currentValueType)
            : this(expression, referencedVariables, Enumerable.Empty<string>(), currentValueType)
        {
        }

        public ExpressionWithCurrentValueVariableEvaluator(string expression, IEnumerable<string> referencedVariables,
            IEnumerable<string> parameterNames, Type currentValueType)
        {
            _expression = expression;
            _referencedVariables = referencedVariables.ToReadOnly();
            _parameterNames = parameterNames.ToReadOnly();
            _currentValueType = currentValueType;
        }

        /// <summary>
        /// The current value is declared with the type given at construction, so a value of a
        /// derived type is seen through that type.
        /// </summary>
        public bool Evaluate(object currentValue, FactFilteringContext context)
        {
            // The expression is parsed anew on every call because the declared types can differ
            // per value. With no type given, an int current value declares int, and currentValue
            // must not be null then, because GetType is called on it.
            var parsedExpression = _evaluator.ParseExpression(_expression,
                new[] { (ValidationConstants.CurrentValueVariableName, _currentValueType ?? currentValue.GetType()) }
                    .Concat(_referencedVariables.Select(v => (v, typeof(FactValueBase))))
                    .Concat(GetParameters(context).Select(p => (p.Name, p.Value.GetType()))));

            return _evaluator.Evaluate(parsedExpression,
                new[] { (ValidationConstants.CurrentValueVariableName, currentValue) }.Concat(GetVariablesWithValues(context)));
        }

        public object EvaluateWithUnknownResultType(FactFilteringContext context) =>
            _evaluator.EvaluateWithUnknownResultType(_expression, GetVariablesWithValues(context));

        /// <summary>
        /// Fact values are cast to object so they can be joined with the parameter values into one
        /// sequence of name and value pairs, variables first.
        /// </summary>
        private IEnumerable<(string Name, object Value)> GetVariablesWithValues(FactFilteringContext context) =>
            context.GetValuesForResolvedVariables(_referencedVariables)
                .Select(x => (x.variableName, (object) x.factValue))
                .Concat(GetParameters(context).Select(p => (p.Name, p.Value)));

        /// <summary>
        /// This runs once while parsing and again while binding values. Both times it keeps only
        /// the context parameters whose names appear in the list given at construction.
        /// </summary>
        private IEnumerable<ResolvedParameter> GetParameters(FactFilteringContext context) =>
            context.Parameters.Where(p => _parameterNames.Contains(p.Name));
    }
}
