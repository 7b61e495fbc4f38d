/*
 * Evaluates an if expression lazily: the condition is evaluated first, and then only the chosen
 * branch is evaluated.
 */
namespace Validation.Taxonomy.FormulaParser
{
    using System;
    using EnsureThat.Hints;
    using EnsureThat;
    using log4net;

    internal sealed class ConditionalOperation : IExpressionElement
    {
        /// <summary>
        /// Shared logger for every instance of this class.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(ConditionalOperation));

        private readonly IExpressionElement _condition;
        private readonly IExpressionElement _trueExpression;
        private readonly IExpressionElement _falseExpression;

        public ConditionalOperation([NotNull, ValidatedNotNull] IExpressionElement condition, [NotNull, ValidatedNotNull] IExpressionElement trueExpression, [NotNull, ValidatedNotNull] IExpressionElement falseExpression)
        {
            Ensure.That(condition, nameof(condition)).IsNotNull();
            Ensure.That(trueExpression, nameof(trueExpression)).IsNotNull();
            Ensure.That(falseExpression, nameof(falseExpression)).IsNotNull();

            _condition = condition;
            _trueExpression = trueExpression;
            _falseExpression = falseExpression;
        }

        public IValueElement GetValue()
        {
            try
            {
                var conditionResult = _condition.GetValue();

                // ErrorValue is a single shared instance, so a reference comparison finds an error
                // from the condition and passes it on.
                if (conditionResult == ErrorValue.Error)
                {
                    return ErrorValue.Error;
                }

                // A condition that yields neither ErrorValue nor a BooleanValue makes this cast
                // throw InvalidCastException, which the catch below logs and turns into
                // ErrorValue.Error.
                var result = (BooleanValue)conditionResult;

                return result.Value ? _trueExpression.GetValue() : _falseExpression.GetValue();
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Exception thrown during conditional evaluation! : {0}", ex);
                return ErrorValue.Error;
            }
        }
    }
}
