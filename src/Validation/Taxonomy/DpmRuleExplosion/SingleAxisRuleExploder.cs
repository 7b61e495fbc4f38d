/*
 * Explodes a whole rule along one axis by exploding its expression and wrapping each resulting
 * expression in a clone of the rule made by the rule factory. Sheet explosion goes through the
 * z-axis exploder, while rows and columns go through the general single-axis exploder.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Validation.Taxonomy.DpmValidationRule;
using IDpmValidationRule = Validation.Taxonomy.DpmValidationRule.IDpmValidationRule;
using EnsureThat;

namespace Validation.Taxonomy.DpmRuleExplosion
{
    internal sealed class SingleAxisRuleExploder : ISingleAxisRuleExploder
    {
        private readonly IDpmValidationRuleFactory _dpmValidationRuleFactory;
        private readonly ISingleAxisExpressionExploder _expressionExploder;
        private readonly IZAxisExpressionExploder _zAxisExpressionExploder;

        public SingleAxisRuleExploder(IDpmValidationRuleFactory dpmValidationRuleFactory, ISingleAxisExpressionExploder expressionExploder, IZAxisExpressionExploder zAxisExpressionExploder)
        {
            EnsureArg.IsNotNull(dpmValidationRuleFactory, nameof(dpmValidationRuleFactory));
            EnsureArg.IsNotNull(expressionExploder, nameof(expressionExploder));
            EnsureArg.IsNotNull(zAxisExpressionExploder, nameof(zAxisExpressionExploder));
            _dpmValidationRuleFactory = dpmValidationRuleFactory;
            _expressionExploder = expressionExploder;
            _zAxisExpressionExploder = zAxisExpressionExploder;
        }

        public IEnumerable<IDpmValidationRule> Explode(IDpmValidationRule rule, IEnumerable<TableCellCodeInfo> codes, Axis axis)
        {
            EnsureArg.IsNotNull(rule, nameof(rule));
            EnsureArg.IsNotNull(codes, nameof(codes));

            // Select is lazy, so rule clones are created only as the result is enumerated, and
            // again on each enumeration; with the general exploder, an expression that is not
            // explosive on the axis still comes back as one cloned rule.
            return GetExpressionExploder(axis).Explode(rule.Expression, codes, axis).Select(expression => _dpmValidationRuleFactory.Clone(rule, expression));
        }

        private ISingleAxisExpressionExploder GetExpressionExploder(Axis axis)
        {
            return axis == Axis.Sheet ? _zAxisExpressionExploder : _expressionExploder;
        }
    }
}
